/*
 * Shows the name of the track the audio controller is playing and switches between an on and an
 * off state object. Enabling runs one update, then starts a coroutine that sleeps until the
 * current track ends and updates again, repeating while a track is playing. Names come from the
 * string table, keyed by the clip name of a sub-item when there is one, otherwise by the audio id.
 */
using UnityEngine;

namespace Champion.UI
{
    public class UIMusicInfo : MonoBehaviour
    {
        [SerializeField] private UILabelHelper labelMusicInfo = null;
        [SerializeField] private GameObject goOnState = null;
        [SerializeField] private GameObject goOffState = null;

        private void OnEnable()
        {
            UpdateMusicInfo();
            StartCoroutine(WaitNextMusic());
        }


        /// <summary>
        /// Null input yields null, which the caller treats as no music and so shows the off state.
        /// </summary>
        private string GetMusicName(AudioObject audioObject)
        {
            if (audioObject == null) return null;

            string audioID = null;

            if (audioObject.subItem != null)
                audioID = audioObject.subItem.Clip.name;
            else
                audioID = audioObject.audioID;

            return Marlboro.StringTable.StringTable.Instance.GetItemName(Marlboro.StringTable.StringItemCategory.Audio, audioID);
        }

        private void UpdateMusicInfo()
        {
            string musicName = null;
            if (SingletonMonoBehaviour<AudioController>.Instance.musicEnabled)
            {
                AudioObject audioObject = AudioController.GetCurrentMusic();
                musicName = GetMusicName(audioObject);
            }
            bool hasMusic = !string.IsNullOrEmpty(musicName);

            if (labelMusicInfo != null)
            {
                // A label with a string id gets the name as a format argument; a label without one
                // gets it as raw text.
                if (string.IsNullOrEmpty(labelMusicInfo.StringId))
                    labelMusicInfo.Text = musicName;
                else
                    labelMusicInfo.DoRefresh(musicName);
            }

            if (goOnState != null)
                goOnState.SetActive(hasMusic);

            if (goOffState != null)
                goOffState.SetActive(!hasMusic);
        }

        private System.Collections.IEnumerator WaitNextMusic()
        {
            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist() == false)
                yield break;
            if (SingletonMonoBehaviour<AudioController>.Instance.musicEnabled == false)
                yield break;

            AudioObject audioObject = null;
            do
            {
                audioObject = AudioController.GetCurrentMusic();
                if (audioObject != null)
                {
                    // This is a real-time wait, so changes to the time scale do not stretch it.
                    // The extra frame after it makes the re-read happen after the track's end time
                    // has passed.
                    yield return new WaitForSecondsRealtime(audioObject.timeUntilEnd);
                    yield return null;
                    UpdateMusicInfo();
                }
                yield return null;

            } while (audioObject != null);
        }
    }
}
