/*
 * Turns collisions and triggers on one ragdoll rigidbody into hits on PlayerData, flashes the
 * part's material from HitColor back to white, and runs temporary scale changes. Each instance
 * subscribes a reset to Player.OnRefreshSkelet that restores its first local pose and undoes a
 * pending scale change. During play, an instance whose Part is HIP reports summed speed through
 * OnChangeBodyMagnitude and updates distance every physics step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One per body part. Each instance adds itself to a static list in Awake so other code can find a
/// part by its ERagdollPart, and leaves it when destroyed.
/// </summary>
public class RagdollHelper : MonoBehaviour
{
    /// <summary>
    /// A destroyed helper removes itself; Clear empties the list.
    /// </summary>
    static List<RagdollHelper> Helpers = new List<RagdollHelper>();

    /// <summary>
    /// The empty default delegate lets the event be raised when nothing has subscribed.
    /// </summary>
    public static event Action<float> OnChangeBodyMagnitude = delegate { };

    /// <summary>
    /// A linear search that returns the first helper with that part, or null when none is
    /// registered, for example after Clear.
    /// </summary>
    public static RagdollHelper GetHelper(ERagdollPart _part)
    {
        for (int i = 0; i < Helpers.Count; i++)
        {
            if (Helpers[i].Part == _part)
                return Helpers[i];
        }
        return null;
    }

    public static void Clear()
    {
        Helpers.Clear();
    }

    public ERagdollPart Part;
    public EAchievementType AchievemntType;
    public Rigidbody Body;
    public Rigidbody[] Parents;
    public Material PartMaterial;
    public Color HitColor = Color.red;
    public float DeltaTime;
    public float ScaleTime;
    public float DeltaTimeToWait;
    public float TimeToWait = 0.5f;

    public Vector3 InitPosition;
    public Vector3 InitRotation;
    public Vector3 InitScale;

    List<Rigidbody> ConnectedRigidbodies;
    public int ScaleState;

    Vector3 Force;
    Action RefreshSkelet;

    public void Awake()
    {
        Body = rigidbody;
        Helpers.Add(this);

        // The pose and scale are captured once, so both the refresh and ChangeScale restore these
        // values.
        InitPosition = transform.localPosition;
        InitRotation = transform.localEulerAngles;
        InitScale = transform.localScale;
        ScaleTime = 3;

        // The lambda is kept in RefreshSkelet so that OnDestroy can unsubscribe the same delegate.
        Player.OnRefreshSkelet += RefreshSkelet = () =>
        {
            transform.localPosition = InitPosition;
            transform.localEulerAngles = InitRotation;

            // While ScaleState is nonzero, ChangeScale only restores InitScale, so the state and
            // the three-second timer are reset here by hand.
            if (ScaleState != 0)
            {
                ChangeScale(ScaleState == -1 ? false : true);
                ScaleState = 0;
                ScaleTime = 3;
            }
        };

        ConnectedRigidbodies = new List<Rigidbody>();
    }

    /// <summary>
    /// A destroyed part is no longer found or reset.
    /// </summary>
    public void OnDestroy()
    {
        Helpers.Remove(this);
        Player.OnRefreshSkelet -= RefreshSkelet;
    }

    public void Start()
    {
        if (PartMaterial != null)
            PartMaterial.color = Color.white;
    }

    public void OnCollisionEnter(Collision _col)
    {
        // Hits count only during play, and never against objects tagged Player or MovingArea.
        if (!PlayerData.IsPlaying)
            return;

        if (_col.gameObject.CompareTag("Player"))
            return;
        
        if (_col.gameObject.CompareTag("MovingArea"))
            return;

        // DeltaTimeToWait is a cooldown: after a registered hit, contacts are ignored for
        // TimeToWait seconds, 0.5 by default.
        if (DeltaTimeToWait <= 0)
        {
            // Impact speed is this part's speed plus its Parents'. If PlayerData rejects it, the
            // other body's speed is tried, but that path starts no flash, blood or cooldown.
            float mag = GetAllSpeed();
            if (MonoBehaviourSingleton<PlayerData>.Instance.Hit(Part, mag))
            {
                // Starts a one-second fade of the material from HitColor to white in FixedUpdate.
                DeltaTime = 1;
                DeltaTimeToWait = TimeToWait;

                MonoBehaviourSingleton<PlayerData>.Instance.CreateBlood(_col.contacts[0].point, mag);
            }
            else if (_col.rigidbody != null)
            {
                MonoBehaviourSingleton<PlayerData>.Instance.Hit(Part, _col.rigidbody.velocity.magnitude);
            }
        }
    }

    public void OnTriggerEnter(Collider _col)
    {
        if (!PlayerData.IsPlaying)
            return;

        if (_col.CompareTag("Player"))
            return;
        
        if (_col.CompareTag("MovingArea"))
            return;

        if (DeltaTimeToWait <= 0)
        {
            float mag = GetAllSpeed();
            if (MonoBehaviourSingleton<PlayerData>.Instance.Hit(Part, mag))
            {
                DeltaTime = 1;
                DeltaTimeToWait = TimeToWait;

                // A trigger gives no contact points, so the blood goes at the other collider's
                // position.
                MonoBehaviourSingleton<PlayerData>.Instance.CreateBlood(_col.transform.position, mag);
            }
            else if (_col.rigidbody != null)
            {
                MonoBehaviourSingleton<PlayerData>.Instance.Hit(Part, _col.rigidbody.velocity.magnitude);
            }
        }
    }

    public void Update()
    {
        if (DeltaTimeToWait > 0)
        {
            DeltaTimeToWait -= Time.deltaTime;
        }

        // A pending scale change is undone once ScaleTime runs out, so three seconds after
        // ChangeScale(true) the part is back at InitScale.
        if (ScaleState != 0)
        {
            ScaleTime -= Time.deltaTime;

            if (ScaleTime <= 0)
            {
                ChangeScale(ScaleState == -1 ? false : true);
                ScaleState = 0;
                ScaleTime = 3;
            }
        }
    }

    public void FixedUpdate()
    {
        if (Part == ERagdollPart.HIP && PlayerData.IsPlaying)
        {
            OnChangeBodyMagnitude(GetAllConnectedSpeed());

            MonoBehaviourSingleton<PlayerData>.Instance.UpdateDistance(transform.position);
        }

        if (DeltaTime > 0)
        {
            DeltaTime -= Time.deltaTime;

            if (PartMaterial != null)
                PartMaterial.color = Color.Lerp(HitColor, Color.white, 1 - DeltaTime);
        }
        Force = Body.velocity;
    }

    /// <summary>
    /// Null entries and Body itself are skipped so Body counts once: Parents at speeds 2 and 3 plus
    /// Body at 1 give 6.
    /// </summary>
    float GetAllSpeed()
    {
        float magnitude = 0;
        for (int i = 0; i < Parents.Length; i++)
        {
            if (Parents[i] == null)
                continue;

            if (Parents[i] == Body)
                continue;

            magnitude += Parents[i].velocity.magnitude;
        }

        return magnitude + Body.velocity.magnitude;
    }

    float GetAllConnectedSpeed()
    {
        float magnitude = 0;
        for (int i = 0; i < ConnectedRigidbodies.Count; i++)
        {
            if (ConnectedRigidbodies[i] == null)
                continue;

            magnitude += ConnectedRigidbodies[i].velocity.magnitude;
        }

        return magnitude + Body.velocity.magnitude;
    }

    /// <summary>
    /// At rest the part shrinks to half its InitScale (true) or grows to double (false) and
    /// ScaleState becomes -1 or 1. While a change is pending, any call reverts it to InitScale.
    /// </summary>
    public void ChangeScale(bool _isDiscrease)
    {
        if (ScaleState != 0)
        {
            transform.localScale = InitScale;
            return;
        }

        transform.localScale = InitScale * (_isDiscrease ? 0.5f : 2.0f);
        ScaleState = _isDiscrease ? -1 : 1;
    }
}
