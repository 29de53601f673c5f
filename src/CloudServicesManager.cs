using System;
using UnityEngine;
using SA.Common.Pattern;
using UnityEngine.UI;

public class CloudServicesManager : SingletonMonoBehaviour<CloudServicesManager> {
	
	int i;

	void Start() // произвести авторизацию
    {
        GooglePlayConnection.Instance.Connect();        
    }


    // saved games
    public void ShowSavedGamesUI(){
		int maxItems = 5;
		const bool allowCreateNew = true;
		const bool allowDelete = true;
		GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("See My Saves", maxItems, allowCreateNew, allowDelete);
	}
	
	/// <summary>
	/// Connect is asynchronous, so the state checked right after it is usually still disconnected
	/// and the save returns without trying.
	/// </summary>
	public void SaveData(string saveKey, byte[] data) {

		//Checking if the player logged in
		if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {
			GooglePlayConnection.Instance.Connect(); //Logging in if not logged in, trying again. If still not logged in, exit.
			if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) return;
		}
		//Creating new snapshot = saving game data to Google Play Cloud. 
		SA_StatusBar.text = "New  Game Save Requested, Creating new save..";
		Debug.Log ("New  Game Save Requested, Creating new save..");
		string desc = "Modified data at: " + System.DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");
		Texture2D tex = new Texture2D (1,1);
		// Each save adds a handler, and the handler removes itself once the result arrives.
		GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult; // Подписываем наш метод ActionGameSaveResult на событие

		// A 1x1 blank texture serves as the cover image the snapshot needs.
		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot (saveKey, desc, tex, data, 0);


	}
	
	private void LoadAvalibleData(){
		//Loading information about previously saved data called snapshots in Google play API. Snapshots are not data, Snapashots are containers that containers data. 
		if (GooglePlayConnection.State != 
		    GPConnectionState.STATE_CONNECTED) {
			GooglePlayConnection.Instance.Connect ();
			if (GooglePlayConnection.State != 
			    GPConnectionState.STATE_CONNECTED) {
				return;
			}
		}

		Debug.Log ("LoadAvailableSavedGames... ");
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
		GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames ();
	}
	
	/// <summary>
	/// The callback is subscribed for this load only and removed once the result arrives.
	/// </summary>
	public void LoadData (string name, System.Action<GP_SpanshotLoadResult> callback) {
		//Loading  data, data is stored in a snapshot container, we use the snapshot name to retrieve the data and pass it to callback
		//Позволяет загружать данные. Данные в Google play API хранятся в файлах, эти файлы упаковываются в контейнеры, которые называют snapahot(снимок). Чтобы получить данные из файла,  нам нужно взять контейнер snapshot(снимок) по имение, распаковать его, и отдать данные в callback, Callback все обработает потом

		Debug.Log ("Load Saved Games... ");
		System.Action<GP_SpanshotLoadResult> handler = null;
		handler = (GP_SpanshotLoadResult result) => {
			GooglePlaySavedGamesManager.ActionGameSaveLoaded -= handler;
			callback(result);
		};
		GooglePlaySavedGamesManager.ActionGameSaveLoaded += handler;
		GooglePlaySavedGamesManager.Instance.LoadSpanshotByName (name);
	}
	
	/// <summary>
	/// Removes ActionGameSaveResult, not itself.
	/// </summary>
	private void ActionGameSaveLoaded(GP_SpanshotLoadResult result){
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		Debug.Log("ActionGameSaveResult: " + result.Message);
		
		if(result.isSuccess) {
			SA_StatusBar.text = "Games Saved: " + result.Snapshot.meta.Title;
		} else {
			SA_StatusBar.text = "Games Save Failed";
		}
		
		AndroidMessage.Create("Game Save Result", SA_StatusBar.text);
		
	}
		
	private void ActionGameSaveResult(GP_SpanshotLoadResult result){
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		Debug.Log("ActionGameSaveResult: " + result.Message);
		if(result.isSuccess) {
			SA_StatusBar.text = "Games Saved: " + result.Snapshot.meta.Title;
		} else {
			SA_StatusBar.text = "Games Save Failed";
		}
	}
	
	private void ActionAvailableGameSavesLoaded(GooglePlayResult result){
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
		Debug.Log(result.IsSucceeded);
		
		if(result.IsSucceeded) {
			foreach(GP_SnapshotMeta meta in GooglePlaySavedGamesManager.Instance.AvailableGameSaves) {
				Debug.Log("Meta.Title: " + meta.Title);
				Debug.Log("Meta.Description: " + meta.Description);
				Debug.Log("Meta.CoverImageUrl): " + meta.CoverImageUrl);
				Debug.Log("Meta.LastModifiedTimestamp: " + meta.LastModifiedTimestamp);
			}
		} else {
			AndroidMessage.Create("Fail", "Available Game Saves Load failed");
		}
			
	}
	
}
