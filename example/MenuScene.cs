// MenuScene, built as Unity would load it: the menu's managers, the main menu with its strips and
// HUD, its panels and tutorials, each serialized field set and each button wired.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        public const string Menu = "MenuScene";
        public const string Game = "GameScene";

        /// <summary>Registers both scenes with the host, GameScene at build index 5.</summary>
        public static void Register()
        {
            Host.RegisterScene(Menu, 0, BuildMenu);
            Host.RegisterScene(Game, 5, BuildGame);
            LayerMask.Define("Player", 8);
            LayerMask.Define("Obstacle", 9);
            LayerMask.Define("Invisibility", 10);
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Invisibility"), LayerMask.NameToLayer("Obstacle"));
        }

        static void BuildMenu()
        {
            GameObject menuDataObject = Go("MenuData");
            SoundManager sound = SoundManagerObject();
            GoogleAnalyticsV4 analytics = Go("GoogleAnalytics").AddComponent<GoogleAnalyticsV4>();
            Go("MainCamera", null, 0f, 0f, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
            Go("EventSystem").AddComponent<EventSystem>();
            Go("SoomlaInitialization").AddComponent<SoomlaInitialization>();
            Transform canvas = Ui("Canvas", null).transform;

            MessagePanel message = MessagePanelObject("MessagePanel", "MessageClose", canvas);
            MessagePanel wait = MessagePanelObject("WaitPanel", "WaitClose", canvas);
            ConfirmationPanel confirmation = ConfirmationPanelObject(canvas);
            AdsManager ads = Go("AdsManager").AddComponent<AdsManager>().Set("messagePanel", message);
            Go("PushRegistration").AddComponent<PushRegistration>().DebugText = Label("PushDebugText", canvas);

            MainMenu menu = Go("MainMenu", canvas).AddComponent<MainMenu>();
            var topStrip = (RectTransform)Ui("TopStrip", canvas).transform;
            var midStrip = (RectTransform)Ui("MidStrip", canvas).transform;
            var buttonStrip = (RectTransform)Ui("ButtonStrip", canvas).transform;
            Button play = Button("Play", midStrip, menu.OnPlay);
            Button bank = Button("Bank", buttonStrip, menu.OnBank);
            Button upgrades = Button("Upgrades", buttonStrip, menu.OnUpgrades);
            Button missions = Button("Missions", buttonStrip, menu.OnMissions);
            Button settings = Button("Settings", buttonStrip, menu.OnSettings);
            Button leaderboard = Button("Leaderboard", buttonStrip, menu.OnLeaderBoard);
            Button timeBonus = Button("TimeBonus", buttonStrip, menu.OnTimeBonus);
            InputField score = Ui("ScoreToSubmit", canvas).AddComponent<InputField>();
            score.text = "120";
            Button("SubmitScore", canvas, menu.OnSubmitScore);
            Button("CurrencyInc", canvas, menu.OnCurrencyInc);
            Button("CurrencyDec", canvas, menu.OnCurrencyDec);

            BankPanel bankPanel = Panel<BankPanel>("BankPanel", canvas, out Transform bankBox);
            bankPanel.Set("droplets", Label("BankDroplets", bankBox)).Set("coins", Label("BankChips", bankBox)).Set("messagePanel", message);
            int[,] offers = { { 5, 100 }, { 12, 200 }, { 30, 450 } };
            for (int i = 0; i < offers.GetLength(0); i++)
            {
                GameObject offer = Ui("Offer" + (i + 1), bankBox);
                offer.AddComponent<BankUI>().Set("dropletReward", offers[i, 0]).Set("cost", offers[i, 1])
                    .Set("droplets", Label("Offer" + (i + 1) + "Droplets", offer.transform)).Set("coins", Label("Offer" + (i + 1) + "Chips", offer.transform));
                offer.AddComponent<ButtonSound>();
            }
            Button("WatchAd", bankBox, ads.WatchAdInBank);
            Button("BankClose", bankBox, bankPanel.OnClose);

            UpgradePanel upgradePanel = UpgradePanelObject(canvas, message, false);
            MissionsPanel missionsPanel = MissionsPanelObject(canvas, false);

            InfoPanel infoPanel = Panel<InfoPanel>("InfoPanel", canvas, out Transform infoBox);
            infoPanel.Set("droplets", Label("InfoDroplets", infoBox)).Set("coins", Label("InfoChips", infoBox));
            Button("InfoClose", infoBox, infoPanel.OnClose);

            SettingsPanel settingsPanel = Panel<SettingsPanel>("SettingsPanel", canvas, out Transform settingsBox);
            settingsPanel.Set("droplets", Label("SettingsDroplets", settingsBox)).Set("coins", Label("SettingsChips", settingsBox))
                .Set("soundImage", Picture("SoundImage", settingsBox)).Set("soundText", Label("SoundText", settingsBox))
                .Set("musicImage", Picture("MusicImage", settingsBox)).Set("musicText", Label("MusicText", settingsBox))
                .Set("soundSprites", new List<Sprite> { Blank("SoundOn"), Blank("SoundOff") })
                .Set("musicSprites", new List<Sprite> { Blank("MusicOn"), Blank("MusicOff") })
                .Set("confirmationPanel", confirmation).Set("creditsArea", (RectTransform)Ui("Credits", settingsBox).transform)
                .Set("infoPanel", infoPanel.gameObject);
            Button("Sound", settingsBox, settingsPanel.OnSoundToggle);
            Button("Music", settingsBox, settingsPanel.OnMusicToggle);
            Button("Reset", settingsBox, settingsPanel.OnResetButton);
            Button("Info", settingsBox, settingsPanel.OnInfoPanel);
            Button("SettingsClose", settingsBox, settingsPanel.OnClose);

            LeaderboardPanel leaderboardPanel = Panel<LeaderboardPanel>("LeaderboardPanel", canvas, out Transform boardBox);
            GameObject row = Ui("LeaderboardRow", null);
            row.AddComponent<LeaderboardUI>().Set("rankText", Label("RowRank", row.transform)).Set("profileImage", Picture("RowPhoto", row.transform))
                .Set("userNameText", Label("RowName", row.transform)).Set("distanceText", Label("RowDistance", row.transform))
                .Set("hardDrive", Ui("RowFirst", row.transform, false));
            leaderboardPanel.Set("droplets", Label("LeaderboardDroplets", boardBox)).Set("coins", Label("LeaderboardChips", boardBox))
                .Set("leaderBoardPrefab", Host.MakePrefab(row)).Set("contentPanel", Ui("LeaderboardContent", boardBox).transform)
                .Set("playerRank", Label("PlayerRank", boardBox)).Set("playerName", Label("PlayerName", boardBox))
                .Set("playerDistance", Label("PlayerDistance", boardBox)).Set("playerProfileImage", Picture("PlayerPhoto", boardBox))
                .Set("messagePanel", message).Set("loading", Ui("Loading", boardBox));
            Button("LeaderboardClose", boardBox, leaderboardPanel.OnClose);

            TimeBonusPanel timeBonusPanel = Panel<TimeBonusPanel>("TimeBonusPanel", canvas, out Transform bonusBox);
            GameObject nextReward = Ui("NextReward", bonusBox);
            GameObject bonusReward = Ui("BonusDroplets", bonusBox);
            timeBonusPanel.Set("droplets", Label("TimeBonusDroplets", bonusBox)).Set("coins", Label("TimeBonusChips", bonusBox))
                .Set("nextTimeBonus", Label("NextTimeBonus", nextReward.transform)).Set("animator", bonusBox.gameObject.AddComponent<Animator>())
                .Set("coverPanel", Ui("Cover", bonusBox, false)).Set("dropletReward", bonusReward)
                .Set("rewardText", Label("BonusReward", bonusReward.transform)).Set("nextRewardCount", Label("NextRewardCount", nextReward.transform))
                .Set("nextReward", nextReward);
            Button("TimeBonusClose", bonusBox, timeBonusPanel.OnClose);
            TimeBonusHandler timeBonusHandler = Go("TimeBonusHandler").AddComponent<TimeBonusHandler>().Set("timeBonusPanel", timeBonusPanel);

            JoinLeaderboardPanel joinPanel = Panel<JoinLeaderboardPanel>("JoinLeaderboardPanel", canvas, out Transform joinBox);
            InputField nameField = Ui("NameField", joinBox).AddComponent<InputField>();
            nameField.text = "Runner";
            joinPanel.Set("nameField", nameField).Set("messagePanelManual", message).Set("messagePanelAuto", wait)
                .Set("userNameError", Label("UserNameError", joinBox));
            Button("Join", joinBox, joinPanel.OnCreateUser);
            Button("JoinFacebook", joinBox, joinPanel.OnFacebookConnect);
            Button("Logout", joinBox, joinPanel.OnLogout);
            Button("JoinClose", joinBox, joinPanel.OnClose);

            GameObject tutorialPanel = Ui("MenuTutorialPanel", canvas, false);
            GameObject tapIcon = Ui("TapIcon", tutorialPanel.transform);
            tutorialPanel.AddComponent<TutorialTap>().Set("tapIcon", tapIcon).Set("tapEffectIcon", Ui("TapEffect", tapIcon.transform));
            Go("TutorialMenu").AddComponent<TutorialMenu>().Set("tutorialPanel", tutorialPanel).Set("tapIcon", tapIcon)
                .Set("bankButton", bank).Set("upgradeButton", upgrades)
                .Set("otherButtons", new List<Button> { play, missions, settings, leaderboard, timeBonus });

            menu.Set("circle", Ui("Circle", midStrip)).Set("path", Ui("Path", midStrip, false)).Set("playButton", play.gameObject)
                .Set("bankPanel", bankPanel.gameObject).Set("upgradePanel", upgradePanel.gameObject)
                .Set("missionsPanel", missionsPanel.gameObject).Set("settingsPanel", settingsPanel.gameObject)
                .Set("leaderBoardPanel", leaderboardPanel.gameObject).Set("timeBonusPanel", timeBonusPanel.gameObject)
                .Set("confirmationPanel", confirmation).Set("joinLeaderBoardPanel", joinPanel.gameObject)
                .Set("buttonStrip", buttonStrip).Set("topStrip", topStrip).Set("midStrip", midStrip)
                .Set("bestScore", Label("Best", topStrip)).Set("coinsCollected", Label("Chips", topStrip))
                .Set("dropletsCollected", Label("Droplets", topStrip))
                .Set("bankReadyIcon", Ui("BankReadyIcon", bank.transform, false)).Set("upgradeReadyIcon", Ui("UpgradeReadyIcon", upgrades.transform, false))
                .Set("scoreToSubmit", score);

            menuDataObject.AddComponent<MenuData>().Set("soundManager", sound).Set("googleAnalytics", analytics).Set("mMenu", menu)
                .Set("timeBonusHandler", timeBonusHandler);
        }

        #region Shared by both scenes

        static SoundManager SoundManagerObject()
        {
            GameObject go = Go("SoundManager");
            AudioSource music = go.AddComponent<AudioSource>();
            music.clip = Clip("Normal");
            var sounds = new List<AudioClip>();
            foreach (string name in new[] { "Death", "Blast", "Pickup", "Panel", "Button", "LiftBell", "MissileAlert", "Missile" }) sounds.Add(Clip(name));
            var musics = new List<AudioClip> { music.clip };
            foreach (string name in new[] { "Lift", "Space", "Underwater" }) musics.Add(Clip(name));
            return go.AddComponent<SoundManager>().Set("soundSource", go.AddComponent<AudioSource>()).Set("musicSource", music)
                .Set("soundClips", sounds).Set("musicClips", musics);
        }

        /// <summary>An inactive panel whose content sits in its Container, the rect BasePanel slides.</summary>
        static T Panel<T>(string name, Transform parent, out Transform container) where T : BasePanel
        {
            GameObject panel = Ui(name, parent, false);
            container = Ui(name + "Container", panel.transform).transform;
            return panel.AddComponent<T>().Set("containerRect", (RectTransform)container);
        }

        static MessagePanel MessagePanelObject(string name, string closeName, Transform parent)
        {
            MessagePanel panel = Panel<MessagePanel>(name, parent, out Transform box);
            GameObject coins = Ui(name + "Reward", box);
            panel.Set("message", Label(name + "Text", box)).Set("closeButton", Button(closeName, box, panel.OnClose))
                .Set("coins", coins).Set("coinsText", Label(name + "RewardChips", coins.transform));
            return panel;
        }

        static ConfirmationPanel ConfirmationPanelObject(Transform parent)
        {
            ConfirmationPanel panel = Panel<ConfirmationPanel>("ConfirmationPanel", parent, out Transform box);
            return panel.Set("yesButton", Button("Yes", box, null)).Set("noButton", Button("No", box, null))
                .Set("message", Label("ConfirmationText", box));
        }

        static UpgradePanel UpgradePanelObject(Transform parent, MessagePanel message, bool inGame)
        {
            UpgradePanel panel = Panel<UpgradePanel>("UpgradePanel", parent, out Transform box);
            panel.Set("droplets", Label("UpgradeDroplets", box)).Set("coins", Label("UpgradeChips", box)).Set("messagePanel", message);
            var handlers = new Dictionary<string, UnityEngine.Events.UnityAction>
            {
                { "Shield", panel.OnShieldUpgrade }, { "Magnet", panel.OnMagnetUpgrade },
                { "RollerBlades", panel.OnRollerBladesUpgrade }, { "Invisibility", panel.OnInvisibilityUpgrade }
            };
            foreach (var kind in handlers)
            {
                Button button = Button("Upgrade" + kind.Key, box, kind.Value);
                UpgradeButton upgrade = button.gameObject.AddComponent<UpgradeButton>().Set("coin", Picture(kind.Key + "Chip", button.transform))
                    .Set("costText", Label(kind.Key + "Cost", button.transform));
                string lower = char.ToLower(kind.Key[0]) + kind.Key.Substring(1);
                panel.Set(lower + "Slider", Picture(kind.Key + "Slider", box)).Set(lower + "UpgradeButton", upgrade);
            }
            Button("UpgradeClose", box, inGame ? panel.OnCloseInGame : panel.OnClose);
            return panel;
        }

        static MissionsPanel MissionsPanelObject(Transform parent, bool inGame)
        {
            MissionsPanel panel = Panel<MissionsPanel>("MissionsPanel", parent, out Transform box);
            GameObject row = Ui("MissionRow", null);
            GameObject reward = Ui("MissionReward", row.transform);
            row.AddComponent<MissionUI>().Set("contentText", Label("MissionContent", row.transform)).Set("check", Ui("MissionCheck", row.transform))
                .Set("rewardContent", reward).Set("dropletReward", Label("MissionDroplets", reward.transform));
            GameObject dropletReward = Ui("MissionsReward", box);
            panel.Set("droplets", Label("MissionsDroplets", box)).Set("coins", Label("MissionsChips", box))
                .Set("missionPrefab", Host.MakePrefab(row)).Set("contentPanel", Ui("MissionsContent", box).transform)
                .Set("dropletReward", dropletReward).Set("dropletRewardCount", Label("MissionsRewardCount", dropletReward.transform));
            Button("MissionsClose", box, inGame ? panel.OnCloseInGame : panel.OnClose);
            return panel;
        }

        #endregion
    }
}
