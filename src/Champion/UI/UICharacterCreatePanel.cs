/*
 * Runs the character creation screen: it asks the server for a suggested nickname, takes the
 * device country when the country table knows it, and offers a face picker. Contents stay hidden
 * until the intro sequence finishes. Submitting sends nickname, reply, country and face; on
 * success game data is loaded, the outro sequence plays and the game moves to Menu. Failures
 * either show a name error pop-up or, when loading fails, record an exception and restart.
 */
using Champion.Game;
using Fabric.Crashlytics;
using MaldivesUnity;
using Marlboro.Country;
using Marlboro.Customize;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WellFired;

namespace Champion.UI
{
    public class UICharacterCreatePanel : UIPanelActivity, IResponse
    {
        [SerializeField]
        private GameObject contents;

        [SerializeField]
        private UICostumePicker _facePicker;

        [SerializeField]
        private UIInput inputNickname;

        [SerializeField]
        private UIDialog dialog;

        /// <summary>
        /// Write-only, and it does nothing when contents is unassigned.
        /// </summary>
        private bool showContents
        {
            set
            {
                if (contents != null)
                    contents.SetActive(value);
            }
        }

        /// <summary>
        /// Reads and writes the input field directly, so typed text and server suggestions share
        /// one value; it is null without an input.
        /// </summary>
        private string Nickname
        {
            get
            {
                return (inputNickname != null) ? inputNickname.value : null;
            }

            set
            {
                if (inputNickname != null)
                    inputNickname.value = value;
            }
        }

        private string Country { get; set; }
        private int FaceId { get; set; }
        private string Reply { get; set; }

        private void Awake()
        {
            Init();
            // Contents stay hidden until OnIntroSequenceFinished.
            showContents = false;
        }

        private void Init()
        {
            Reply = GetRandomReply();

            RefreshNickname(true);
            InitCountry();
            InitFacePicker();
        }

        private void RefreshNickname(bool background)
        {
            // A background fetch shows no wait indicator; a button press shows one until the reply
            // arrives, whether it succeeds or not.
            if (background == false)
                UIWaitResponse.instance.Add(this);

            CharacterService.RequestRecommentNickname((result, recommentNickname) =>
            {
                if (background == false)
                    UIWaitResponse.instance.Remove(this);

                // A failed request leaves the current nickname unchanged.
                if (result.isSuccess == true)
                {
                    Nickname = recommentNickname;
                }
            });
        }

        private void InitCountry()
        {
            string currentLang = MaldivesNative.GetCountryCode();
            // A device code missing from the table falls back to the unknown country code.
            if (CountryTable.Instance.Exists(currentLang))
            {
                Country = currentLang;
            }
            else
            {
                Country = MaldivesNative.UnknownCountryCode;
            }
        }

        private void InitFacePicker()
        {
            // Starts from the default face so a submit without picking still sends a valid id.
            FaceId = GameItemManager.GetDefaultCostumeID(CostumeType.Face);

            var faces = CharacterCustomizeTable.Instance.GetItem(CostumeType.Face);
            IEnumerable<int> ids = faces.Select(p => p.itemId);
            _facePicker.SetTarget(GameManager.player);
            _facePicker.MakePickerItem(ids.ToArray());
            _facePicker.SelectItem(FaceId);
            _facePicker.OnChangeCostume = (changedItem) =>
            {
                // A null pick keeps the previous face.
                if (changedItem != null)
                    FaceId = changedItem.itemID;
            };
        }

        private string GetRandomReply()
        {
            const int GreetingReplyItemCount = 5;

            // Range with int bounds excludes the upper one, so index runs from 1 to 5 and the id
            // ends "_001" to "_005".
            int index = 1 + UnityEngine.Random.Range(0, GreetingReplyItemCount);
            string stringId = string.Format("Scene_Profile_StatsTap_Greeting_OthersBase_{0:D3}", index);
            // A missing string gives an empty reply instead of an id.
            if (StringTable.Instance.IsExist(stringId) == false)
                return string.Empty;

            return StringTable.Instance.GetItem(stringId);
        }

        public void OnClickRandomNickname()
        {
            RefreshNickname(false);
        }

        public void OnClickSubmit()
        {
            // Removed again at the start of OnRequestCreateCharacter.
            UIWaitResponse.instance.Add(this);
            CharacterService.RequestCreateCharacter(Nickname, Reply, Country, FaceId, OnRequestCreateCharacter);
        }

        private void OnCreateCharacterSuccess()
        {
            GameManager.instance.LoadGameData((result) =>
            {
                if (result.isSuccess == true)
                {
                    // Analytics and logging happen only after game data has loaded.
                    MarketingToolManager.instance.UserAction(MarketingBase.ActionName.Nickname, Nickname);
                    LogManager.instance.UserAction(LogBase.ActionName.CHARACTER_CREATE, new string[] { FaceId.ToString() });

                    // When the outro ends, OnOutroSequenceFinished logs and moves the game to
                    // Menu.
                    SequenceManager.instance.Play("Character_Create_Outro", GameManager.player, null, 0f, 1f, UnityEngine.PlayMode.StopAll, OnOutroSequenceFinished);
                    showContents = false;
                    GameManager.instance.ResetPosition();
                }
                else
                {
                    string errorMessage = string.Format("{0}: {1}", result.errorTag, result.errorCode);
                    // The failure is recorded, and closing the pop-up restarts the app.
                    Crashlytics.RecordCustomException("Load Game Data", errorMessage, result.detailMessage);

                    UIPopupShortcut.CreateServerRequestFailed(result, () =>
                    {
                        MaldivesUnityController.Instance.Restart();
                    });
                }
            });
        }

        private void OnRequestCreateCharacter(MaldivesResult result, int faceItemId)
        {
            UIWaitResponse.instance.Remove(this);

            if (result.isSuccess == true)
            {
                OnCreateCharacterSuccess();
            }
            else
            {
                string title = StringTable.Instance.GetItem("Register_BadName_Title");
                string detail = string.Empty;

                // Some codes get their own message; 6092 uses the general server failure pop-up
                // and returns before the name pop-up; every other code counts as an invalid name.
                switch (result.errorCode)
                {
                    case 15002:
                        detail = StringTable.Instance.GetItem("Register_BadName_Spam");
                        break;

                    case 15003:
                        detail = StringTable.Instance.GetItem("Server_ErrorCode_15003");
                        break;

                    case 6092:
                        UIPopupShortcut.CreateServerRequestFailed(result, null);
                        return;

                    default:
                        detail = StringTable.Instance.GetItem("Register_BadName_Invalid");
                        break;
                }

                UIPopupUtil.ShowCommonPopup(title, detail);
            }
        }

        public void OnIntroSequenceFinished()
        {
            showContents = true;
        }

        private void OnOutroSequenceFinished(WellFired.USSequencer seq)
        {
            LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE04, new string[0]);
            GameManager.instance.Goto("Menu");
        }

        public void ShowCaption(string stringId)
        {
            if (dialog != null)
            {
                string text = StringTable.Instance.GetItem(stringId);
                dialog.Show(text);
            }
        }

        public void HideCaption()
        {
            if (dialog != null)
            {
                dialog.Hide();
            }
        }
    }
}
