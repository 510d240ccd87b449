/*
 * Passes collisions to RedirectRagdoll unless it is unset, PlayerData.IsPlaying is false, or the
 * other object is tagged Player.
 */
using UnityEngine;

public class RagdollRedirect : MonoBehaviour
{
    public RagdollHelper RedirectRagdoll;

    public void OnCollisionEnter(Collision _col)
    {
        if (RedirectRagdoll == null)
            return;

        if (!PlayerData.IsPlaying)
            return;

        if (_col.gameObject.CompareTag("Player"))
            return;

        RedirectRagdoll.OnCollisionEnter(_col);
    }
}
