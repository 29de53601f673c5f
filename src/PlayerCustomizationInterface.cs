/*
 * Menu screen where the player picks gender and tattoo colour before a new game. The choices go
 * into static fields, which stay set when the game scene loads. Opening the screen resets the
 * choices to defaults, and NewGame starts loading the scene, records the colour and switches
 * creative mode off.
 */
using UnityEngine;
using UnityEngine.UI; 
public class PlayerCustomizationInterface : MonoBehaviour {
	[SerializeField] Transform _settings;
	[SerializeField] static public bool _isManNewGame = true;
	/// <summary>
	/// Holds only the RGB of the colour; alpha is dropped.
	/// </summary>
	[SerializeField] public static Vector3 _tattooColorNewGame = new Vector3(0.09f, 0.8431f, 0.6039f);
	[SerializeField] Color _tattooColor;
	[SerializeField] DiscreteColorPicker _colorPicker;
	[SerializeField] private PremiumController _premiumController;
	public PremiumController PremiumController
	{
		get
		{
			// While _settings is set, each access fetches the component again and overwrites the
			// serialized reference.
			if(_settings)
				_premiumController = _settings.GetComponent<PremiumController>();
			return _premiumController;
		}
	}
	public Color TattooColor
	{
		get
		{
			return _tattooColor;
		}
		set
		{
			_tattooColor = value;
		}
	}
	public DiscreteColorPicker ColorPicker
	{
		get
		{
			return _colorPicker;
		}
		set
		{
			this._colorPicker = value;
		}
	}
	[SerializeField] Transform _mainMenu;
	[SerializeField] Transform _playerCustomization;
    [SerializeField] Transform _man;
	[SerializeField] Transform _woman;
	public void SetActiveCustomInterface(bool value)
    {
        _playerCustomization.gameObject.SetActive(value);
        _mainMenu.gameObject.SetActive(!value);
        // Defaults are restored only when the screen is opened, not when it is closed.
        if(value)
        {
            SetDefault();
        }
    }
	public void NewGame()
	{
		LevelLoader.Instance.NewGame("GameScene");
		Color color = TattooColor;
		// The colour is recorded after the scene load has been requested.
		_tattooColorNewGame = new Vector3(color.r, TattooColor.g, TattooColor.b);
		if (PremiumController)
		{
			PremiumController.SetCreativeMode(false);
		}
	} 
    public void ChangeGender(Toggle toggle)
    {
        ChangeGender(toggle.isOn);
    }
    public void ChangeTattooColor(Color color)
    {
        TattooColor = color;
    }
    public void ChangeGender(bool value)
    {
        _isManNewGame = value;
        _man.gameObject.SetActive(_isManNewGame);
        _woman.gameObject.SetActive(!_isManNewGame);
    }
    public void SetDefault()
    {
        ChangeGender(true);
        ColorPicker.SetDefault();
    }
}
