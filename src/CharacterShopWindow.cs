/*
 * A window that, when shown, activates itself and its Shop object.
 */
using UnityEngine;

public class CharacterShopWindow : IWindow
{
    public GameObject Shop;

    public override void ShowWindow()
    {
        gameObject.SetActive(true);
        Shop.SetActive(true);
    }
}
