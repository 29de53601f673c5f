/*
 * Builds one page-indicator toggle per comics slide under this object, and switches the matching
 * toggle on whenever the view reports a slide change. The view is found, the dots are generated
 * and the subscription is made in Start. The current slide is then applied at once, so the
 * indicator matches the view from the start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Comics
{
    public class ComicsPageUIController : MonoBehaviour
    {
        [SerializeField]
        private Toggle _dotPrefab;

        private Toggle[] _createdToggles;

        private ComicsUIView _view;

        void Start()
        {
            _view = FindObjectOfType<ComicsUIView>();
            GenerateDots();
            if (_view != null)
            {
                _view.OnSlideChanged += OnSlideChanged;
                OnSlideChanged(_view.CurrentSlideID);
            }
        }

        private void OnDisable()
        {
            if (_view != null)
            {
                _view.OnSlideChanged -= OnSlideChanged;
            }
        }

        private void OnSlideChanged(int slideID)
        {
            _createdToggles[slideID].isOn = true;
        }

        private void GenerateDots()
        {
            // The slide count is zero until the view has been shown data, which yields no dots.
            int slidesCount = _view.GetSlidesCount();
            _createdToggles = new Toggle[slidesCount];
            for (int i = 0; i < slidesCount; i++)
            {
                _createdToggles[i] = GameObject.Instantiate(_dotPrefab);
                _createdToggles[i].transform.SetParent(this.transform);
                _createdToggles[i].gameObject.SetActive(true);
            }
        }
    }


}
