/*
 * Builds a horizontal strip of textured items under grid, one per texture name, and slides this
 * object's transform so each item comes into view in turn. Items sit at texture width times their
 * child index. Play starts a coroutine that waits delayTime, picks the next index with Counting,
 * and moves the strip with DOTween to the negative of that item's x. The move's completion calls
 * Play again, so rolling loops while there are at least two items and the object is active.
 * Rolling starts only in OnEnable, so Create must run before the object is enabled. Disabling
 * destroys the items, clears the list and resets the position.
 */
using System.Collections;
using System.Collections.Generic;
using Champion;
using DG.Tweening;
using UnityEngine;

namespace Champion.UI
{
    /// <summary>
    /// 전달된 리스트만큼 생성되서 좌우로 움직이는 롤링 이미지
    /// </summary>
    public class UIRollingImage : MonoBehaviour
    {
        /// <summary>
        /// currentID is the index of the item in view, and addValue is the step direction (+1 or
        /// -1). Counting flips the direction at either end of the list.
        /// </summary>
        private int currentID = 0, addValue = 1;
        [SerializeField]
        private float delayTime = 0.0f;
        [SerializeField]
        private float moveDuration = 0.0f;
        [SerializeField]
        private GameObject grid = null;
        [SerializeField]
        private UIPanel panel = null;

        /// <summary>
        /// targetPos is the strip offset that the latest move aimed for. currentPos copies it at
        /// the start of each wait.
        /// </summary>
        private Vector3 targetPos = Vector3.zero, currentPos = Vector3.zero;
        private List<GameObject> rollingList = new List<GameObject>();
        private Coroutine coroutine = null;
        private Tween playingTween = null;

        private bool rollingEnable
        {
            // At least two items are needed, because with one item there is nothing to roll to.
            get { return rollingList != null && rollingList.Count >= 2; }
        }

        private bool enable
        {
            // True only when no items exist; Create uses this to refuse to build a second set on
            // top of an existing one.
            get { return rollingList != null && rollingList.Count == 0; }
        }

        /// <summary>
        /// 롤링 이미지 리스트를 생성한다.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="isShuffle"></param>
        public void Create(List<string> list, bool isShuffle)
        {
            // Create refuses while items already exist; OnDisable clears them.
            if (enable == false)
            {
                return;
            }

            if (isShuffle)
            {
                Shuffle(list);
            }

            foreach (var textureName in list)
            {
                CreateRollingListItem(textureName);
            }
        }

        /// <summary>
        /// 롤링 이미지를 하나씩 만든다.
        /// </summary>
        /// <param name="textureName"></param>
        private void CreateRollingListItem(string textureName)
        {
            if (string.IsNullOrEmpty(textureName))
            {
                return;
            }

            // Every item comes from the same list-item prefab. An item is skipped if the prefab is
            // missing, the attach fails, or the texture cannot be set, so the list can end up
            // shorter than the input.
            GameObject prefab = ResourceManager.LoadPrefab(Constants.instance.GetPrefabPath(eUISourceType.LISTITEM, "RollUpListItem"), null);
            if (prefab == null)
            {
                return;
            }

            GameObject obj = GameObjectUtils.AttatchObject(grid.transform, prefab);
            if (obj == null)
            {
                return;
            }

            // A failed item is destroyed immediately rather than at the end of the frame.
            // Otherwise it would still count in grid.childCount, and Reposition would leave a gap
            // before the next item.
            bool result = SetTexture(textureName, obj);
            if (result == false)
            {
                DestroyImmediate(obj);
                return;
            }

            Reposition(obj);
            rollingList.Add(obj);
        }

        /// <summary>
        /// 이미지 텍스쳐 세팅
        /// </summary>
        /// <param name="textureName"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool SetTexture(string textureName, GameObject obj)
        {
            UILocalizeTexture localTexture = obj.GetComponent<UILocalizeTexture>();
            if (localTexture == null)
            {
                return false;
            }

            // CreateRollingListItem calls this before adding the object to rollingList, so every
            // new item gets its texture here.
            if (rollingList.Contains(obj) == false) // 처음 생성되는 객체 텍스쳐 세팅
            {
                localTexture.Set(textureName);
            }

            return true;
        }

        /// <summary>
        /// UIGrid를 통해 다음로 넘어갈 위치 잡기
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool Reposition(GameObject obj)
        {
            UITexture texture = obj.GetComponent<UITexture>();
            if (texture == null || grid == null)
            {
                return false;
            }

            // Positions come from the child count at creation time. For example, with a width of
            // 200, the third child (childCount 3) sits at x = 400, giving items at 0, 200 and 400.
            float x = texture.width * (grid.transform.childCount - 1);
            obj.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
            return true;
        }

        private void Reset()
        {
            currentID = 0;
            addValue = 1;

            currentPos = targetPos = Vector3.zero;
            // Killing any running move before snapping back to zero keeps a tween from pulling the
            // strip away again afterward.
            transform.DOKill(false);
            playingTween = null;
            transform.localPosition = Vector3.zero;

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }

		#region MonoBehaviour implements

        void OnDisable()
        {
            // Destroy is deferred to the end of the frame, so the child count stays stable while
            // this loop walks the children by index.
            for (int i = 0; i < grid.transform.childCount; ++i)
            {
                Transform child = grid.transform.GetChild(i);
                Destroy(child.gameObject);
            }

            rollingList.Clear();

            Reset();
        }

        void OnEnable()
        {
            Play();

            if (panel != null)
            {
                // The panel is refreshed so widgets that have just been re-enabled are redrawn.
                panel.Refresh();
            }
        }

        private void DoRolling(int nextID, Vector3 curPos)
        {
            if(rollingEnable == false)
            {
                return;
            }

            Vector3 nextPos = rollingList[nextID].transform.localPosition;
            // Item x values are at least 0 and earlier targets are at most 0, so Max picks the
            // item's x; scaling by Vector3.left then negates x and zeroes y and z. For example,
            // curPos (-400,0,0) and an item at (200,0,0) give (-200,0,0).
            targetPos = Vector3.Max(curPos, nextPos);
            targetPos = Vector3.Scale(targetPos, Vector3.left);

            if (transform.localPosition.x != targetPos.x)
            {
                // A move still running is killed without completing, so two tweens do not fight
                // over localPosition.
                if (playingTween != null && playingTween.IsPlaying())
                {
                    playingTween.Kill(false);
                }

                playingTween = transform.DOLocalMoveX(targetPos.x, moveDuration);
                playingTween.OnComplete(OnAnimationCompelte);
            }
        }

        /// <summary>
        /// 움직임(롤링) 끝난 후에 한번 더 롤링할지 말지 결정한다
        /// </summary>
        private void OnAnimationCompelte()
        {
            // Clearing the handle and calling Play closes the loop of wait, move, complete and
            // wait again.
            playingTween = null;
            Play();
        }
        
        private void Play()
        {
            if (rollingEnable && NGUITools.GetActive(this))
            {
                // The coroutine handle is kept so Reset can stop a pending wait.
                coroutine = StartCoroutine(WaitNextAnimation());
            }
        }

        private IEnumerator WaitNextAnimation()
        {
            yield return new WaitForSeconds(delayTime);
            currentPos = targetPos;
            DoRolling(Counting(), currentPos);
        }

		#endregion

        /// <summary>
        /// 리스트 아이템 순서를 Shuffle 한번 한다.
        /// </summary>
        /// <param name="list"></param>
        private void Shuffle(List<string> list)
        {
            if (list == null || list.Count <= 1)
            {
                return;
            }

            // Swaps each position with a random one at or after it (Random.Range with int
            // arguments excludes the maximum). The caller's list is reordered in place.
            for(var i = 0; i < list.Count; ++i)
            {
                var temp = list[i];
                var randomIndex = UnityEngine.Random.Range(i, list.Count);

                list[i] = list[randomIndex];
                list[randomIndex] = temp;
            }
        }

        /// <summary>
        /// 롤링 숫자
        /// </summary>
        /// <returns></returns>
        private int Counting()
        {
            if(rollingEnable == false)
            {
                return 0;
            }

            // The index bounces back and forth between the ends. For example, with three items and
            // a start of 0, successive calls return 1, 2, 1, 0, 1, 2.
            if(currentID >= rollingList.Count - 1)
            {
                addValue = -1;
            }
            else if(currentID <= 0)
            {
                addValue = 1;
            }

            currentID += addValue;
            return currentID;
        }
    }
}
