/*
 * Drives the counter named cntr_dp through two achievement checks until the dragonfriend
 * achievement is accomplished and rewarded. It then restarts the session and confirms that the
 * achievement state was kept while the counter reads zero.
 */
using System;
using Xunit;

namespace Game.Tests {
	public class SocialTests {
		[Fact]
		public void CounterPastTheTotalAccomplishesAndRewardedIsKeptAcrossRestarts() {
			Session.Start();
			Predicate<achievment> dp = a => a.name == "ach_dragonfriend";
			for (int i = 0; i < 2; i++) UserManager.Instance.IncreaseCounter("cntr_dp", false);
			// Two increments are not enough to accomplish it, and the second pair does accomplish
			// it. Even so, progress is asserted to equal tot.
			AchievementsManager.Instance.CheckLevelEndAchievments();
			achievment ach = Array.Find(AchievementsManager.Instance.Achievments, dp);
			Assert.False(ach.accomplished);
			for (int i = 0; i < 2; i++) UserManager.Instance.IncreaseCounter("cntr_dp", false);
			AchievementsManager.Instance.CheckResourectedAchievment();
			Assert.True(ach.accomplished);
			Assert.Equal(ach.tot, ach.progress);
			AchievementsManager.Instance.AchievmentRewarded(ach.index);
			Session.Restart();
			// The achievement is looked up again so the assertions read the state held after the
			// restart, not the object found before it.
			ach = Array.Find(AchievementsManager.Instance.Achievments, dp);
			Assert.True(ach.accomplished && ach.rewarded);
			Assert.Equal(0, UserManager.Instance.Counter("cntr_dp"));
		}
	}
}
