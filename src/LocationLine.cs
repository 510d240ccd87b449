/*
 * Drives one row of the location list. It shows the name with spaces in place of underscores,
 * offers the select button only for a location that is not current, and shows the icon only for
 * the current one.
 */
using UnityEngine;

public class LocationLine : MonoBehaviour
{
	public string Name;
	
	public GameObject BuyButton;
	public GameObject SelectButton;
	public GameObject SelectIcon;
	
	public UILabel NameLocation;
	public UISprite Icon;
	
	public void OnEnable()
	{
		// Subscribes only while enabled, so each location change refreshes the row and resets the
		// camera.
		PlayerData.OnChangeLocation += OnChangeLocation;
		
		Refresh();
	}
	
	public void OnDisable()
	{
		PlayerData.OnChangeLocation -= OnChangeLocation;
	}
	
    public void Refresh()
    {
    	NameLocation.text = Name.Replace("_", " ");
    	
    	
    	if(PlayerData.Instance.CurrentLocation != Name)
    	{
    		SelectButton.SetActive(true);
    	}
    	else
    	{
    		SelectButton.SetActive(false);
    	}
    	
    	SelectIcon.SetActive(PlayerData.Instance.CurrentLocation.Equals(Name));
    	
    	Icon.spriteName = Name;
    	Icon.MakePixelPerfect();
    }
    
    public void Select()
    {
    	PlayerData.Instance.GenerateLocation(Name);
    }
    

    public void Buy()
    {
    }
    
    private void OnChangeLocation(string _location)
    {
    	Refresh();
    	
    	CameraController.Instance.SetCameraWithParameters(45, false);
    }
}
