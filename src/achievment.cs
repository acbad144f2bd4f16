/*
 * Holds one serializable achievement record: its progress flags and a reward given by a type code
 * (rtype) and an amount (rnum). The reward name, reward index and payout are all chosen by
 * switching on rtype. GiveReward hands the payout to the coin, token or dragon-power manager that
 * matches the code.
 */
using UnityEngine;
using Assets.Code.BackendManagers;

[System.Serializable]
public class achievment
{
  public int index;
  public string name;
  public string desc;
  public string rtype;
  public string icon;
  public int tot;
  public int rnum;
  public bool accomplished;
  public bool rewarded;
  public int progress;

  public string rewardName
  {
    get
    {
      string rewardKey = string.Empty;
      switch (this.rtype)
      {
        case "coin":
          rewardKey = "coin";
          break;
        case "token":
          rewardKey = "ticket";
          break;
        case "DP0":
          rewardKey = "Bombsplash";
          break;
        case "DP1":
          rewardKey = "Xploder";
          break;
        case "DP2":
          rewardKey = "DragonDiamond";
          break;
        case "DP3":
          rewardKey = "Dynaline";
          break;
        case "DP4":
          rewardKey = "Pickaboom";
          break;
      }
      // For amounts above one the key takes an "s": rtype "token" with rnum 3 looks up "tickets"
      // and gives "Reward: 3 " plus that text plus "!".
      if (this.rnum > 1)
        rewardKey += "s";
      return LocalizationManager.GetString("Reward") + ": " + this.rnum.ToString() + " " + LocalizationManager.GetString(rewardKey) + "!";
    }
  }

  public int RewardIndex
  {
    get
    {
      switch (this.rtype)
      {
        case "coin":
          return 0;
        case "token":
          return 1;
        case "DP0":
          return 2;
        case "DP1":
          return 3;
        case "DP2":
          return 4;
        case "DP3":
          return 5;
        case "DP4":
          return 6;
      }
      // An rtype that matches no case gets 0, the same index as "coin".
      return 0;
    }
  }

  public void GiveReward()
  {
    // The achievement is marked as rewarded, by its index, before anything is granted. An
    // unrecognised rtype is still marked but grants nothing.
    AchievementsManager.Instance.AchievmentRewarded(this.index);
    switch (this.rtype)
    {
      case "coin":
        CoinsManager.Instance.AddCoins(this.rnum);
        break;
      case "token":
        TockensManager.Instance.AddTockens(this.rnum);
        break;
      case "DP0":
        DragonPowersManager.Instance.AddPower(0, this.rnum);
        break;
      case "DP1":
        DragonPowersManager.Instance.AddPower(1, this.rnum);
        break;
      case "DP2":
        DragonPowersManager.Instance.AddPower(2, this.rnum);
        break;
      case "DP3":
        DragonPowersManager.Instance.AddPower(3, this.rnum);
        break;
      case "DP4":
        DragonPowersManager.Instance.AddPower(4, this.rnum);
        break;
    }
  }
}
