/*
 * Shows the link state of one login platform. The object hides itself in Awake when the platform
 * is unsupported. Refresh asks the game service whether the platform is linked and toggles the
 * login and logout state objects to match. Buttons are enabled only while the platform reports
 * itself available. The state is refreshed at Start and again one frame after the app regains
 * focus.
 */
using Marlboro.GameAuth;
using System.Collections;
using UnityEngine;

namespace Champion.UI
{
    public class UIPlatformItem : MonoBehaviour
    {
        [SerializeField] private PlatformType _PlatformType;
        [SerializeField] private GameObject _LoginState = null;
        [SerializeField] private GameObject _LogoutState = null;
        [SerializeField] private UIButton loginButton = null;

        public PlatformType platformType
        {
            get { return _PlatformType; }
        }

        // 지원하지 않는 플랫폼은 보여주지 않는다.
        public bool show
        {
            get
            {
                return this.gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        private void Awake()
        {
            show = CustomSocial.IsSupport(platformType);
        }

        private void Start()
        {
            Refresh();
        }

        /// <summary>
        /// Passing true shows the login state and false shows the logout state; button availability
        /// is checked in both cases.
        /// </summary>
        public void SetState(bool login)
        {
            if (_LoginState != null)
            {
                _LoginState.SetActive(login);
            }

            if (_LogoutState != null)
            {
                _LogoutState.SetActive(!login);
                UIButton button = _LogoutState.GetComponent<UIButton>();
                if ( null != button)
				{
					bool isAvailable = CustomSocial.IsAvailable(platformType);
					button.isEnabled = isAvailable;
				}
            }

            if (loginButton != null)
            {
                loginButton.isEnabled = CustomSocial.IsAvailable(platformType);
            }
        }

        public void Refresh()
        {
            SetState(GameService.IsLinked(platformType));
        }

        #region ApplicationFocus update
        private void OnApplicationFocus(bool focus)
        {
            // Losing focus does nothing; only regaining focus triggers the delayed refresh.
            if (focus) StartCoroutine(LazyRefresh());
        }

        private IEnumerator LazyRefresh()
        {
            yield return null;
            Refresh();
        }
        #endregion
    }
}
