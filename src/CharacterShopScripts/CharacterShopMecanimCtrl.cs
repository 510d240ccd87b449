/*
 * Drives a shop character through walk-in, idle and walk-out phases by comparing its local x with
 * three thresholds and toggling the animator's "Stay" bool. OnEnable resets the start pose unless
 * already Ready; Update sets "Stay" once x falls to StayPosition and marks Ready when layer 0
 * reaches "Idle"; Next sends it on until x reaches StopPosition, then deactivates it. Nothing here
 * moves the transform.
 */
using UnityEngine;


namespace CharacterShopScripts
{
    public class CharacterShopMecanimCtrl : MonoBehaviour
    {
        public Animator Anim;


        public float StartPosition;


        public float StayPosition;


        public float StopPosition;


        public bool Ready;


        Transform _transform;


        bool _next;


        public Vector3 MoveRotation = new Vector3(0f, -90f, 0f);


        public Vector3 StayRotation = new Vector3(0f, 180f, 0f);


        public void Awake()
        {
            _transform = transform;
        }


        public void OnEnable()
        {
            // Ready survives disabling, so an arrived character keeps its pose when re-enabled.
            if (!Ready)
            {
                _transform.localPosition = new Vector3(StartPosition, 0f, 0f);
                _transform.localEulerAngles = MoveRotation;

                Anim.SetBool("Stay", false);
            }

            _next = false;

            Anim.speed = 2f;
        }


        public void Update()
        {
            Vector3 p = _transform.localPosition;

            if (!_next)
            {
                if (!Ready)
                {
                    // The <= test expects x to fall, e.g. from StartPosition 5 to StayPosition 0,
                    // and still fires on overshoot.
                    if (p.x <= StayPosition)
                    {
                        Anim.SetBool("Stay", true);

                        if (Anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                        {
                            Ready = true;
                        }
                    }
                }
            }
            else
            {
                if (p.x <= StopPosition)
                {
                    gameObject.SetActive(false);
                }
            }
        }


        [ContextMenu("Next")]
        public void Next()
        {
            _next = true;
            Ready = false;


            Anim.SetBool("Stay", false);
        }
    }
}
