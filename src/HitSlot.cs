/*
 * Shows one kind of recorded hit: an icon from body part and weight, its count, and a name given
 * to the shared GameOverWindow panel on hover and hidden on drag.
 */
using UnityEngine;

public class HitSlot : MonoBehaviour
{
    public UISprite Icon;
    public UILabel Count;

    public string Name;

    public GameObject Panel;

    public void Set(ERagdollPart _part, int _weight, int _count, string _name)
    {
        // For example, part HIP with weight 2 selects sprite HIP_2.
        Icon.spriteName = _part.ToString() + "_" + _weight;
        Count.text = _count.ToString();
        Name = _name;
    }

    public void ShowDescription()
    {
        GameOverWindow.Sigelton.ShowDescription(Name, transform.position);
    }
    public void HideDescription()
    {
        GameOverWindow.Sigelton.HideDescription();
    }

    public void OnDrag(Vector2 _delta)
    {
        HideDescription();
    }
}
