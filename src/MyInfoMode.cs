/*
 * Stages the player boxer for the profile info view. It first saves the boxer's current local
 * pose, then moves and turns it to a fixed spot and starts the start idle animation. It then stops
 * camera following and places the top camera object when one exists. PreProcessor only runs that
 * setup, so the saved pose fields are filled before the mode runs.
 */
using Champion.SceneManagement;
using Marlboro.GameItem;
using UnityEngine;

public class MyInfoMode : GameMode
{
  protected float playerHorizontalY;

  protected Vector3 playerPositionInit = Vector3.zero;

  protected Quaternion playerRotationInit = Quaternion.identity;

  public MyInfoMode()
    : base(GameType.MyInfo)
  {
  }

  public override bool pausable
  {
    get
    {
      return true;
    }
  }

  public override void Initialization()
  {
    this.playerPositionInit = GameManager.player.transform.localPosition;
    this.playerRotationInit = GameManager.player.transform.localRotation;
    this.playerHorizontalY = 314.7584f;
    GameManager.player.transform.localPosition = new Vector3(6.90073f, -0.03271484f, 4.362752f);
    GameManager.player.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, this.playerHorizontalY, 0.0f));
    GameManager.player.Idle("Idle_Start");
    MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
    GameObject gameObject = GameObject.Find("Camera_Top");
    // GameObject.Find returns null when no active object has that name, so scenes without a top
    // camera skip the camera placement.
    if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
    {
      gameObject.transform.localPosition = new Vector3(-13.22909f, -50.45f, 22.54944f);
      gameObject.transform.localRotation = Quaternion.Euler(new Vector3(7.999981f, 150.9454f, 2.15541f));
    }
  }

  public override void PreProcessor()
  {
    this.Initialization();
  }
}
