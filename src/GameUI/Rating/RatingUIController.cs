/*
 * Drives the rating window. Each category toggle calls LoadRating, which either shows
 * RatingController's cached data at once or shows a loading indicator with a timeout, and in both
 * cases requests fresh data. Server answers arrive through OnRatingLoaded into
 * OnDataRecievedHandler, which only stores them and raises a flag. Update applies an answer only
 * when the type read from its first entry equals the selected category, so a late answer for a
 * previously chosen tab is not drawn. UpdateView moves the player's own row out of the list and
 * fills the fixed pool of row views.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Linq;
using Rating;

namespace GameUI.Rating
{
	public class RatingUIController : MonoBehaviour
	{
		#region Constants
		/// <summary>
		/// Seconds of unscaled real time to wait before the loading indicator gives way to the
		/// "failed" label.
		/// </summary>
		private const float _dataRecieveLimit = 5f;
		#endregion

		#region SerializedFields
		[SerializeField]
		private ToggleGroup _categoriesToggleGroup;

		[SerializeField]
		private Toggle _initialActiveToggle;

		[Header("Views")]
		[SerializeField]
		private Transform _contentRoot;

		[SerializeField]
		private RatingContentView[] _views;

		[SerializeField]
		private RatingContentView _playerView;

		[SerializeField]
		private GameObject _canvasRoot;

		[SerializeField]
		private Color32 _defaultTextColor = new Color32(253, 229, 181, 255);

		[SerializeField]
		private Color _myColor;

		[SerializeField]
		private GameObject _loadingIndication;

		[SerializeField]
		private GameObject _failedToRecieveLabel;
		
		[SerializeField]
		private Text scoreText;
		#endregion

		#region PrivateFields
		private bool _isRatingRecieved = false;

		/// <summary>
		/// Category currently selected; Update compares it with the type of the last received
		/// answer.
		/// </summary>
		private RatingType _cachedType = RatingType.VIP;

		private GetRatingInfo[] _cachedData;

		//проблема - 
		//перепрыгивание одного типа рейтинга другим является тем случае, когда рейт запросили, получили, а он уже не нужен.
		//обработка ответа. когда мы его получили, нужно проверить, а нужен ли он сейчас? 
		//это проверка типа, 
		//если тип равен присланному, то обновить вью, как было. 
		private RatingType _recievedType;

		/// <summary>
		/// SetLocalization indexes this map directly, so a RatingType missing from it throws
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<RatingType, string> _categoryLocalizationKeys = new Dictionary<RatingType, string>()
		{
			{RatingType.VIP, "Score"},
			{RatingType.SURVIVAL, "Time"},
			{RatingType.RESOURCE, "Resources"},
			{RatingType.HUNTERS, "Kills"},
		};

		private GetRatingInfo _playerData;
		#endregion
		
		private Toggle lastActiveToggle;
		
		private void Start()
		{
			SetLoadingIndication(false);
			// Setting isOn raises the toggle's value-changed event, which is what triggers the
			// first load.
			_initialActiveToggle.isOn = true;
		}

		/// <summary>
		/// Paired with the unsubscribe in OnDisable, so a disabled window receives no answers.
		/// </summary>
		private void OnEnable()
		{
			SingletonMonoBehaviour<RatingController>.Instance.OnRatingLoaded += OnDataRecievedHandler;
		}

		private void OnDisable()
		{
			SingletonMonoBehaviour<RatingController>.Instance.OnRatingLoaded -= OnDataRecievedHandler;
		}
		
		#region UI methods

		public void CloseWindow()
		{
			// Closing unloads the whole "Rating" scene, so this controller goes away with it.
			SceneManager.UnloadScene("Rating");
		}

		public void LoadRatingAll()
		{
		}

		public void LoadRatingVip(Toggle toggle)
		{
			LoadRating(toggle, RatingType.VIP);
		}

		public void LoadRatingSurvival(Toggle toggle)
		{
			LoadRating(toggle, RatingType.SURVIVAL);
		}

		public void LoadRatingResource(Toggle toggle)
		{
			LoadRating(toggle, RatingType.RESOURCE);
		}

		public void LoadRatingHunters(Toggle toggle)
		{
			LoadRating(toggle, RatingType.HUNTERS);
		}
		#endregion

		private void LoadRating(Toggle toggle, RatingType type)
		{
			// A toggle group reports both the toggle turned off and the one turned on; this check
			// ignores the off call.
			if(!toggle.isOn)
				return;
			
			// Rows are hidden only when the tab changes, so refreshing the same tab keeps the
			// current rows visible.
			if (lastActiveToggle != toggle)
			{
				lastActiveToggle = toggle;
				CleanView();
			}

			_cachedType = type;
			_failedToRecieveLabel.SetActive(false);
			
			var cachedRating = SingletonMonoBehaviour<RatingController>.Instance.GetCachedRating(_cachedType);
			// On a cache hit the view is drawn immediately, and the request below still runs to
			// refresh it.
			if (cachedRating != null)
			{
				_cachedData = cachedRating.RatingInfo;
				UpdateView();
				//по идее не нужно, автоматически обновим, когда что-то придет с сервера
			}
			else
			{
				SetLoadingIndication(true);
				// The timeout shows the failed label unless Update stops it with StopAllCoroutines
				// when matching data arrives.
				StartCoroutine(FailedToRecieveDataCoroutine());
			}
			
			SingletonMonoBehaviour<RatingController>.Instance.LoadRating(type, null); //запросили данные по текущей категории
		}

		private IEnumerator FailedToRecieveDataCoroutine()
		{
			yield return new WaitForSecondsRealtime(_dataRecieveLimit);
			SetLoadingIndication(false);
			_failedToRecieveLabel.SetActive(true);
		}

		private void CleanView()
		{
			foreach (var view in _views)
			{
				view.gameObject.SetActive(false);
			}
			_playerView.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Runs from the controller's event and only stores the data; the redraw happens in Update.
		/// </summary>
		private void OnDataRecievedHandler(GetRatingInfo[] info)
		{
			//для проверки. Если перепрыгнем с вип на сурвайвл, то не получим так
			_cachedData = info;
			
			// A null or empty answer leaves _recievedType at its previous value.
			if (info != null && info.Length > 0)
				_recievedType = (RatingType) info[0].scoreType;
			
			_isRatingRecieved = true;
		}

		private void UpdateView()
		{
			SetLoadingIndication(false);
			_failedToRecieveLabel.SetActive(false);
			
			HandleData();
			SetLocalization();
			
			// Rows are limited by both lengths; for example, 12 entries and 10 views fill only the
			// first 10.
			for (int i = 0; i < _cachedData.Length && i < _views.Length; i++)
			{
				_views[i].SetData(_cachedData[i], _defaultTextColor);
				_views[i].gameObject.SetActive(true);
			}

			// The player row is always shown in _myColor, even when the player was not in the
			// list.
			_playerView.SetData(_playerData, _myColor);
			_playerView.gameObject.SetActive(true);
		}

		private void SetLocalization()
		{
			string categoryKey = _categoryLocalizationKeys[_cachedType];
			string localiz = Localization.GetValueWithinCategory("RatingUI.", categoryKey);
			
			scoreText.text = localiz;
		}
		
		private void Update()
		{
			// The flag is cleared only on a match, so a mismatched answer stays pending until the
			// types agree.
			if (_isRatingRecieved && _recievedType == _cachedType)
			{
				_isRatingRecieved = false;
				StopAllCoroutines();
				UpdateView();
			}
		}

		private void SetLoadingIndication(bool isActive)
		{
			_loadingIndication.SetActive(isActive);
		}

		/// <summary>
		/// Finds the row whose userName equals the account name. If there is none, it creates an
		/// empty entry carrying that name. It then removes every row with that name so the player
		/// appears only in _playerView. For example, [A, Me, B] gives player Me and list [A, B].
		/// </summary>
		private void HandleData()
		{
			List<GetRatingInfo> handledData = new List<GetRatingInfo>(_cachedData);

			_playerData = handledData.FirstOrDefault(info => info.userName == SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountName);

			if (_playerData == null)
			{
				_playerData = new GetRatingInfo();
				Debug.LogFormat("Not Found player {0}. creating empty", SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountName);
			}

			if (string.IsNullOrEmpty(_playerData.userName))
			{
				_playerData.userName = SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountName;
			}

			handledData.RemoveAll(data => data.userName == _playerData.userName);
			
			_cachedData = handledData.ToArray();
		}

		/// <summary>
		/// Editor context-menu helper that fills _views from the active RatingContentView children
		/// under _contentRoot, in hierarchy order.
		/// </summary>
		[ContextMenu("Cache views in root")]
		private void CacheViewsInRoot()
		{
			var views = _contentRoot.GetComponentsInChildren<RatingContentView>();
			_views = new RatingContentView[views.Length];
			
			System.Array.Copy(views, _views, views.Length);
		}
	}
}
