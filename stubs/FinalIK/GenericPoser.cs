// Stand-in for FinalIK's GenericPoser (FinalIK is not to be had here): AutoMapping pairs this
// object's bones with poseRoot's by name, and each LateUpdate blends the paired bones' local pose
// toward poseRoot's by weight.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RootMotion.FinalIK.Demos
{
    public class GenericPoser : MonoBehaviour
    {
        public Transform poseRoot;
        public float weight;
        [SerializeField]
        List<Transform> bones, targets;

        public void AutoMapping()
        {
            bones.Clear();
            targets.Clear();
            if (poseRoot == null)
                return;
            Transform[] pose = poseRoot.GetComponentsInChildren<Transform>();
            foreach (var bone in GetComponentsInChildren<Transform>().Where(b => b != transform))
            {
                Transform target = pose.FirstOrDefault(p => p.name == bone.name && p != poseRoot);
                if (target == null)
                    continue;
                bones.Add(bone);
                targets.Add(target);
            }
        }

        void LateUpdate()
        {
            for (int i = 0; i < bones.Count; i++)
            {
                bones[i].localPosition = Vector3.Lerp(bones[i].localPosition, targets[i].localPosition, weight);
                bones[i].localRotation = Quaternion.Lerp(bones[i].localRotation, targets[i].localRotation, weight);
            }
        }
    }
}
