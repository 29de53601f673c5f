/*
 * On Awake, loads one ComicsData and shows its first entry on the scene's ComicsUIView. When the
 * view reports completion, it starts a new game in GameScene through LevelLoader.
 */
using Comics.Data;
using GameUI.Comics;
using static GALMEZA.Patterns.Base;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Comics
{
	/// <summary>
	/// Comics controller.
	/// </summary>
	public class ComicsController : MonoBehaviour
	{
		private const string NEW_GAME_COMICS = "/NewGameComicsData.xml";
		/// <summary>
		/// The new game comics resource path.
		/// </summary>
		private const string NEW_GAME_COMICS_RESOURCE_PATH = "Configurations/Comics/NewGameComicsData";
		private const string GAME_SCENE_NAME = "GameScene";
		[SerializeField] private LevelLoader _levelLoader;
		private ComicsUIView _view;
		private List<ComicsData> _comicsData = new List<ComicsData>();

		/// <summary>
		/// Implement to set the ui view to active and passes filled data to it
		/// </summary>
		protected void Awake()
		{
			LoadData();
			_view = FindObjectOfType<ComicsUIView>();
			// Without data the view is never shown and no completion handler is attached.
			if (_comicsData.Count > 0) {
				_view.Show(_comicsData[0]);
				_view.OnComplete += OnCompleteShowComicsHandler;
			}
		}

		#region Data loading and parsing

		private void LoadData()
		{
			var path = Application.persistentDataPath + NEW_GAME_COMICS;
			ComicsData data = null;
			// An XML file in the persistent data path takes priority. The bundled Resources asset
			// is used when the file is missing or reads back as null.
			if (File.Exists(path)) {
				data = XmlSerial.ReadXml<ComicsData>(path);
			}
			if (data == null) {
				TextAsset xmlData = Resources.Load<TextAsset>(NEW_GAME_COMICS_RESOURCE_PATH);
				data = XmlSerial.GetObjectFromXML<ComicsData>(xmlData.text);
			}
			if (data != null) {
				_comicsData.Add(data);
			}
		}

		#endregion

		#region Handlers

		private void OnCompleteShowComicsHandler()
		{
			// Unsubscribes before loading the level, so a repeated OnComplete starts no second
			// load.
			_view.OnComplete -= OnCompleteShowComicsHandler;
			_levelLoader.NewGame(GAME_SCENE_NAME);
		}

		#endregion
	}
}
