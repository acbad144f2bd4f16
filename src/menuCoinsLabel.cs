/*
 * Fills this object's Text with the localized login-reward message, with "#" replaced by the
 * LoginRewardCoins remote setting, and rebuilds it on every localization change.
 */
using UnityEngine.UI;
using UnityEngine;

public class menuCoinsLabel : MonoBehaviour, LocalizationManager.ILocalizationChangeListener
{
  private void Start()
  {
    // Filled once before registering, so the label has text without waiting for a change.
    this.onLocalizationChanged();
    LocalizationManager.Manager.AddListener(this);
  }

  private void OnDestroy()
  {
    LocalizationManager.Manager.RemoveListener(this);
  }

  private void Update()
  {
  }

  public void onLocalizationChanged()
  {
    this.GetComponent<Text>().text = LocalizationManager.GetString("menulogincoins").Replace("#", RemoteSettingsManager.Instance.GetInt("LoginRewardCoins").ToString());
  }
}
