using System;
using UnityEngine;

namespace CharacterShopScripts
{
    /// <summary>
    /// The characters the shop offers; the shop makes its items and dots in this order.
    /// </summary>
    public class CharacterBase : MonoBehaviourSingleton<CharacterBase>
    {
        public CharacterData[] Characters;
    }

    /// <summary>
    /// A locked character (IsActive false) is shown but cannot be picked.
    /// </summary>
    [Serializable]
    public class CharacterData
    {
        public CharacterShopMecanimCtrl CharacterShopItem;
        public GameObject CharacterPrefab;
        public bool IsActive;
        public string Description;
    }
}
