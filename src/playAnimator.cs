/*
 * Loops a scale pulse on this object and keeps the play label's localized text up to date while it
 * listens for localization changes.
 */
using UnityEngine;
using DG.Tweening;

public class playAnimator : MonoBehaviour, LocalizationManager.ILocalizationChangeListener
{
  public TextMesh lbl_play;

  private void Start()
  {
    // Sorting order 11 draws the label over renderers with a lower order.
    this.lbl_play.GetComponent<MeshRenderer>().sortingOrder = 11;
    this.onLocalizationChanged();
    LocalizationManager.Manager.AddListener(this);
    // Scales to 1.1 over one second and back, looping forever (-1) in yoyo mode.
    gameObject.transform
      .DOScale(1.1f, 1)
      .SetLoops(-1, LoopType.Yoyo);
  }

  private void OnDestroy()
  {
    LocalizationManager.Manager.RemoveListener(this);
  }

  public void onLocalizationChanged()
  {
    this.lbl_play.text = LocalizationManager.GetString("play") + "!";
  }
    private void Update()
	{
	}
}
