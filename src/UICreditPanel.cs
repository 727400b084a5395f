/*
 * Runs the credits screen. Entering puts the scroll content at y -1900 and background 01 in front,
 * and Update moves the content up at a fixed speed until it passes _endYPos. OnChangeBackground
 * swaps the two backgrounds to step through _backGroundPath in a loop. Depth 1 marks the
 * background in front, and each swap restarts the tween of the one brought forward.
 */
using UnityEngine;

public class UICreditPanel : UIPanelActivity
{
  [SerializeField]
  private string[] _backGroundPath;
  [SerializeField]
  private UITexture _background01;
  [SerializeField]
  private UITexture _background02;
  [SerializeField]
  private DG.Tweening.DOTweenAnimation _tweenBackground01;
  [SerializeField]
  private DG.Tweening.DOTweenAnimation _tweenBackground02;
  [SerializeField]
  private Transform _scrollItem;
  private int _index01;
  private bool isScroll = true;
  private int _index02 = 1;
  [SerializeField]
  private float _endYPos = 1400f;

  public override void OnEnter()
  {
    base.OnEnter();
    this._background01.depth = 1;
    this._background02.depth = 0;
    if (this._background01.depth == 1)
      this._tweenBackground01.DORestart(false);
    if (this._background02.depth == 1)
      this._tweenBackground02.DORestart(false);
    this._scrollItem.localPosition = new Vector3(this._scrollItem.localPosition.x, -1900f, this._scrollItem.localPosition.z);
    this.isScroll = true;
    this._index01 = 1;
    this._index02 = 2;
  }

  private void Update()
  {
    if (!this.isScroll)
      return;
    // At 53 units per second from -1900, the default end of 1400 is passed after about 3300 / 53 ≈
    // 62 seconds, and scrolling then stays off until the next OnEnter.
    float y = this._scrollItem.localPosition.y + 53f * Time.deltaTime;
    this._scrollItem.localPosition = new Vector3(this._scrollItem.localPosition.x, y, this._scrollItem.localPosition.z);
    if ((double) y <= (double) this._endYPos)
      return;
    this.isScroll = false;
  }

  public void OnChangeBackground()
  {
    ++this._index01;
    ++this._index02;
    if (this._index01 >= this._backGroundPath.Length)
      this._index01 = 0;
    if (this._index02 >= this._backGroundPath.Length)
      this._index02 = 0;
    // The front background is loaded with the next path and sent behind while the other comes
    // forward, so the hidden one holds the upcoming image; with three paths, indices 1 and 2
    // become 2 and 0.
    if (this._background01.depth == 1)
    {
      this._background01.mainTexture = ResourceManager.LoadTexture(this._backGroundPath[this._index01]);
      this._background01.depth = 0;
      this._background02.depth = 1;
      this._tweenBackground01.DORewind();
      this._tweenBackground02.DORestart(false);
    }
    else
    {
      if (this._background02.depth != 1)
        return;
      this._background02.mainTexture = ResourceManager.LoadTexture(this._backGroundPath[this._index02]);
      this._background02.depth = 0;
      this._background01.depth = 1;
      this._tweenBackground02.DORewind();
      this._tweenBackground01.DORestart(false);
    }
  }

  public override void OnExit()
  {
  }
}
