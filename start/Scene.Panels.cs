// The in-round panels, overlays and platform objects: pause button and screen, end screen, rune
// bar, notifications, daily quest, ad, promotion, rate-us and social-reward panels, the boot
// services (GamePreloader, Tapjoy init and callbacks), sharing, the FPS counter and the blinking
// "tap to continue" (inactive: it belongs on a tutorial screen). Hidden parts are built inactive;
// each panel's component sits on an active root so its Instance is set at load (PauseButton and
// AdvertismentPanel are their own content). Buttons sit at z -1, overlay buttons at z -2.
using UnityEngine;

public static partial class Scene
{
	/// <summary>
	/// Every panel here is a scene root. BuildTutorials finds EndScreen and ItemsPanel buttons by
	/// name and reparents the TapToContinue set here, so this method must run before
	/// BuildTutorials.
	/// </summary>
	static partial void BuildPanels()
	{
		// The panel is passed as null because the component does not exist yet; it is wired up two
		// lines below.
		var pauseButton = PanelButton("PauseButton", null, 8.9f, 4.9f, "II", null, 1f, 0.8f);
		var pauseButtonPanel = pauseButton.AddComponent<PauseButtonPanel>();
		pauseButtonPanel.content = pauseButton;
		pauseButton.GetComponent<Clickable>().ControllingPanel = pauseButtonPanel;

		var pauseScreen = Obj("PauseScreen").AddComponent<PauseScreen>();
		// Content is built active, filled with children and deactivated only at the end; the end
		// screen, rune bar, rate-us and social boxes follow the same order.
		pauseScreen.content = Obj("BigPanel", pauseScreen.transform);
		Text("PauseTitle", pauseScreen.content.transform, 0, 2.4f, "Paused");
		// Resume is larger than the default 1.2 x 0.6 button.
		PanelButton("PauseButtonPlayNext", pauseScreen.content.transform, 0, 1.0f, "Resume", pauseScreen, 3f, 1f);
		PanelButton("PauseButtonRestart", pauseScreen.content.transform, -2.6f, -0.6f, "Restart", pauseScreen);
		PanelButton("PauseButtonStop", pauseScreen.content.transform, 2.6f, -0.6f, "Exit", pauseScreen);
		pauseScreen.content.SetActive(false);

		var endScreen = Obj("EndScreen").AddComponent<EndScreenPanel>();
		endScreen.content = Obj("EndPanel", endScreen.transform);
		// These three texts are created empty and are filled in when a round ends.
		endScreen.resultText = Text("EndResult", endScreen.content.transform, 0, 2.6f);
		endScreen.rewardText = Text("EndReward", endScreen.content.transform, 0, 1.6f);
		endScreen.scoreText = Text("EndScore", endScreen.content.transform, 0, 0.8f);
		PanelButton("EndButtonRestart", endScreen.content.transform, -3f, -2.2f, "Restart", endScreen);
		PanelButton("EndButtonPlayNext", endScreen.content.transform, 0, -2.2f, "Next", endScreen);
		PanelButton("EndButtonStop", endScreen.content.transform, 3f, -2.2f, "Menu", endScreen);
		PanelButton("FacebookShareLevel", endScreen.content.transform, -1.5f, -0.6f, "Share", endScreen);
		PanelButton("TwitterShareLevel", endScreen.content.transform, 1.5f, -0.6f, "Tweet", endScreen);
		endScreen.content.SetActive(false);

		var items = Obj("ItemsPanel").AddComponent<ItemsPanel>();
		items.content = Obj("ItemsBar", items.transform);
		string[] runes = { "LifePotion", "ManaPotion", "TimeStop" };
		for (int i = 0; i < 3; i++)
		{
			float x = -1.6f + 1.6f * i;
			var rune = Button(runes[i] + "Button", items.content.transform, x, -4.9f, 1.4f, 0.8f);
			rune.AddComponent<Clickable>().ControllingPanel = items;
			// Writes into counts, timers and particles without creating them, so ItemsPanel itself
			// must provide arrays of at least three entries.
			items.counts[i] = Text(runes[i] + "Count", rune.transform, 0, 0);
			items.timers[i] = Text(runes[i] + "Timer", items.content.transform, x, -4.2f);
			// The particles are parented to the panel root rather than to the bar, so they stay
			// active while the bar is hidden.
			items.particles[i] = Obj(runes[i] + "Particles", items.transform, x, -4.9f).AddComponent<ParticleBurst>();
			items.particles[i].color = i == 0 ? Color.red : i == 1 ? Color.blue : Color.yellow;
		}
		items.content.SetActive(false);

		var notification = Obj("Notification").AddComponent<mNotification>();
		notification.banner = Text("NotificationBanner", notification.transform, 0, 3.2f);
		notification.toast = Text("NotificationToast", notification.transform, 0, 1.8f);
		// Only the two texts are hidden; the Notification root stays active.
		notification.banner.gameObject.SetActive(false);
		notification.toast.gameObject.SetActive(false);

		var dailyQuest = Obj("DailyQuest").AddComponent<DailyQuestInGame>();
		dailyQuest.text = Text("DailyQuestText", dailyQuest.transform, 0, -1.5f);
		dailyQuest.text.gameObject.SetActive(false);

		var ad = Obj("AdvertismentPanel").AddComponent<AdvertismentPanel>();
		ad.content = ad.gameObject;
		Text("AdText", ad.transform, 0, 0, "Advertisement");
		PanelButton("CrossAd", ad.transform, 6.4f, 3.8f, "X", ad, 0.6f, 0.6f, -2);

		var promotion = Obj("Promotion").AddComponent<PromotionPanel>();
		// Has no controlling panel; only this button is hidden, not the Promotion root.
		promotion.button = PanelButton("PromotionPanel", promotion.transform, 7.6f, -4.7f, "More games", null, 2f, 0.8f);
		promotion.button.SetActive(false);

		var rateUs = Obj("RateUs").AddComponent<RateUsPanel>();
		rateUs.content = Obj("RateUsBox", rateUs.transform);
		Text("RateUsText", rateUs.content.transform, 0, -3.4f, "Out of energy: rate us and claim full energy");
		PanelButton("CrossRateUs", rateUs.content.transform, 1.5f, -4f, "X", rateUs, 0.6f, 0.6f, -2);
		rateUs.content.SetActive(false);

		var social = Obj("SocialReward").AddComponent<SocialRewardPanel>();
		social.content = Obj("SocialRewardBox", social.transform);
		social.title = Text("SocialRewardTitle", social.content.transform, 0, 2.4f);
		Text("SocialRewardText", social.content.transform, 0, 1.6f, "Share with your friends");
		// The panel keeps each button's Collider2D rather than the object.
		social.facebookButton = PanelButton("FacebookButton", social.content.transform, -3.4f, 0.2f, "Facebook", social, 1.6f, 0.6f, -2).GetComponent<Collider2D>();
		social.twitterButton = PanelButton("TwitterButton", social.content.transform, 0, 0.2f, "Twitter", social, 1.6f, 0.6f, -2).GetComponent<Collider2D>();
		social.googleButton = PanelButton("GoogleButton", social.content.transform, 3.4f, 0.2f, "Google", social, 1.6f, 0.6f, -2).GetComponent<Collider2D>();
		PanelButton("CrossSocialReward", social.content.transform, 4.4f, 2.8f, "X", social, 0.6f, 0.6f, -2);
		social.content.SetActive(false);

		// These service objects get no fields set here.
		Obj("GamePreloader").AddComponent<GamePreloader>();
		Obj("TapjoyUnity").AddComponent<TapjoyUnity.Internal.TapjoyUnityInit>();
		Obj("TapjoyCallbacks").AddComponent<TapjoyUnity.TapjoyCallbacksSample>();
		Obj("mFacebook").AddComponent<mFacebook>();
		Obj("HUDFPS").AddComponent<HUDFPS>();

		// A null parent makes the text a scene root; BuildTutorials later moves it under
		// TutorialScreenInfo and activates it.
		var tapToContinue = Text("TapToContinue", null, 0, -3.2f, "Tap to continue");
		TapToContinue = tapToContinue.gameObject.AddComponent<Blinker>();
		tapToContinue.gameObject.AddComponent<TapToContinue>();
		tapToContinue.gameObject.SetActive(false);
	}

	/// <summary>A button of a panel, with its label. The Clickable makes mGUI act on a press a moment
	/// later, after the frame's own handling, as the restart routine expects.</summary>
	static GameObject PanelButton(string name, Transform parent, float x, float y, string label, Panel panel, float w = 1.2f, float h = 0.6f, float z = -1)
	{
		var button = Button(name, parent, x, y, w, h, z);
		button.AddComponent<Clickable>().ControllingPanel = panel;
		Text(name + "Label", button.transform, 0, 0, label);
		return button;
	}
}
