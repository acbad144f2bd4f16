using System;
using System.Collections.Generic;
using Assets.Code.BackendManagers;
using Facebook.Unity;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
	public class SocialTests {
		class Listener : IUserLogedInStateChangedListener, IFriendsManagerListener {
			public int logins, friends, images;
			public void onLogedInStateChanged() { logins++; }
			public void onFriendsAvailable() { friends++; }
			public void onFriendsImagesAvailable() { images++; }
		}

		static void Boot(bool fresh) {
			if (fresh) Session.Start(); else Session.Restart();
			new GameObject("rest").AddComponent<RestInterface>();
		}

		static List<KeyValuePair<string, string>> Sent(string marker) {
			return RestServer.Transactions.FindAll(t => t.Value.Contains(marker));
		}

		[Fact]
		public void PendingRecordsAreSentOnceAndKeptWhileTheServerIsOffline() {
			Boot(true);
			PendingsManager p = PendingsManager.Instance;
			p.AddPendingLevel(4, 1234, 2, true, new JSONObject(JSONObject.Type.OBJECT));
			p.SendPendings("all");
			p.SendPendings("");
			Engine.Run(0.2f);
			p.SendPendings("all");
			Engine.Run(0.2f);
			Assert.Single(Sent("\"score\":1234"));
			Assert.Equal("TT_LEVEL", Sent("\"score\":1234")[0].Key);

			RestServer.Offline = true;
			p.AddPendingLevel(5, 4321, 0, false, new JSONObject(JSONObject.Type.OBJECT));
			p.SendPendings("");
			Engine.Run(0.2f);
			Boot(false);
			PendingsManager.Instance.SendPendings("all");
			Engine.Run(0.2f);
			Assert.Single(Sent("\"score\":4321"));
			Assert.Empty(Sent("\"score\":1234"));
		}

		[Fact]
		public void LoginAndLogoutTellListenersAndTheLoginRewardIsGivenOnce() {
			Boot(true);
			Listener l = new Listener();
			UserManager.Instance.AddListener(l);
			FriendsManager.Instance.AddListener(l);
			int coins = CoinsManager.Instance.CurrentCoins;
			UserManager.Instance.FBLogin();
			Engine.Run(0.2f);
			Assert.Equal(1, l.logins);
			Assert.Equal(1, l.friends);
			Assert.Equal(1, l.images);
			Assert.Equal(AccessToken.CurrentAccessToken.UserId, UserManager.Instance.Myself.id);
			UserManager.Instance.FBLogOut();
			Engine.Run(0.2f);
			Assert.Equal(2, l.logins);
			Assert.Equal(UserManager.Instance.UserId, UserManager.Instance.Myself.id);
			UserManager.Instance.FBLogin();
			int reward = RemoteSettingsManager.Instance.GetInt("LoginRewardCoins");
			Assert.Equal(coins + reward, CoinsManager.Instance.CurrentCoins);
			Boot(false);
			UserManager.Instance.FBLogin();
			Assert.Equal(coins + reward, CoinsManager.Instance.CurrentCoins);
		}

		[Fact]
		public void TweetTextAndLinkAreEscapedInTheIntent() {
			Session.Start();
			UserManager.Instance.SendFullTweet("Level 3 & more", new byte[10], "https://example.com/a?b=1");
			Assert.Contains("[OpenURL] https://twitter.com/intent/tweet?text=Level%203%20%26%20more&url=https%3A%2F%2Fexample.com%2Fa%3Fb%3D1", Engine.Log);
		}

		[Fact]
		public void CounterPastTheTotalAccomplishesAndRewardedIsKeptAcrossRestarts() {
			Session.Start();
			Predicate<achievment> dp = a => a.name == "ach_dragonfriend";
			for (int i = 0; i < 2; i++) UserManager.Instance.IncreaseCounter("cntr_dp", false);
			AchievementsManager.Instance.CheckLevelEndAchievments();
			achievment ach = Array.Find(AchievementsManager.Instance.Achievments, dp);
			Assert.False(ach.accomplished);
			for (int i = 0; i < 2; i++) UserManager.Instance.IncreaseCounter("cntr_dp", false);
			AchievementsManager.Instance.CheckResourectedAchievment();
			Assert.True(ach.accomplished);
			Assert.Equal(ach.tot, ach.progress);
			AchievementsManager.Instance.AchievmentRewarded(ach.index);
			Session.Restart();
			ach = Array.Find(AchievementsManager.Instance.Achievments, dp);
			Assert.True(ach.accomplished && ach.rewarded);
			Assert.Equal(0, UserManager.Instance.Counter("cntr_dp"));
		}
	}
}
