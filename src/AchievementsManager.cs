using UnityEngine;

public class AchievementsManager {
	private static AchievementsManager m_instance;

	public static AchievementsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new AchievementsManager();
			}
			return m_instance;
		}
	}

	public achievment[] Achievments { get { return new achievment[0]; } }
	public void AchievmentRewarded(int index) {}
	public void CheckSessionAchievment() {}
	public void CheckLevelEndAchievments() {}
	public void CheckPrecausiousAchievment() {}
	public void CheckResourectedAchievment() {}
	public void CheckDevoutedAchievment() {}
}
