/*
 * Shows a no-network notice at full opacity, then after a one-second delay fades the text and
 * image out over a second and hides the notice. Calls made while it is visible are ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class NoNetTips : MonoBehaviour
{
  public Image img;
  public Text txt;
  
  public void ShowNoNetTips()
  {
      if (this.gameObject.activeSelf)
          return;
     
      this.gameObject.SetActive(true);
      txt.DOFade(1,0);
      img.DOFade(1,0);
      Scheduler.Instance.RunOnce(() =>
      {
          txt.DOFade(0, 1);
          img.DOFade(0,1).onComplete = () =>
          {
              this.gameObject.SetActive(false);
          };
      },1,false);
  }
}
