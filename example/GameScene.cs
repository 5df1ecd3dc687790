// GameScene, built as Unity would load it: the run's managers, the pools' prefabs, the player with
// its seven forms, the camera, the generators, the ghost, the tutorial and the HUD with its panels.
// Art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Util;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildGame()
        {
            GameObject gameDataObject = Go("GameData");
            SoundManager sound = SoundManagerObject();
            GameObject explosion = Go("Explosion");
            explosion.AddComponent<ParticleSystem>();
            VFXManager vfx = Go("VFXManager").AddComponent<VFXManager>().Set("explosion", Host.MakePrefab(explosion));
            GoogleAnalyticsV4 analytics = Go("GoogleAnalytics").AddComponent<GoogleAnalyticsV4>();
            Go("EventSystem").AddComponent<EventSystem>();
            Transform canvas = Ui("Canvas", null).transform;
            MessagePanel message = MessagePanelObject("MessagePanel", "MessageClose", canvas);
            MessagePanel wait = MessagePanelObject("WaitPanel", "WaitClose", canvas);
            ConfirmationPanel confirmation = ConfirmationPanelObject(canvas);
            AdsManager ads = Go("AdsManager").AddComponent<AdsManager>().Set("messagePanel", message);
            SocialUI social = Go("SocialUI").AddComponent<SocialUI>().Set("messagePanelAuto", wait).Set("messagePanelManual", message);

            GameObjectsManager pools = Go("GameObjectsManager").AddComponent<GameObjectsManager>()
                .Set("platformPools", Pools((PlatformPrefab("Platform"), 8), (PlatformPrefab("SpacePlatform"), 8)))
                .Set("elevatorPools", Pools((ElevatorPrefab(), 2)))
                .Set("coinPools", Pools((Pickup("Coin", "Coin"), 20)))
                .Set("dropletPools", Pools((Pickup("Droplet", "Droplet"), 3)))
                .Set("powerUpPools", Pools((PowerUpPrefab("RollerBlades", "ROLLERBLADES", "RollerBlades"), 1), (PowerUpPrefab("JetPack", "JETPACK", "Jetpack"), 1),
                    (PowerUpPrefab("Rocket", "ROCKET", "Rocket"), 1), (PowerUpPrefab("Magnet", "MAGNET", "Magnet"), 1),
                    (PowerUpPrefab("Shield", "SHIELD", "Shield"), 1), (PowerUpPrefab("Invisibility", "INVISIBILITY", "Invisibility"), 1)))
                .Set("obstaclePools", Pools((MovingObstaclePrefab("ForkLift", "Vehicle", 10f), 2), (BoxPrefab(), 2),
                    (MovingObstaclePrefab("Missile", "Blaster", 30f), 2), (MovingObstaclePrefab("Meteor", "Blaster", 20f), 2), (RockPrefab(), 2)))
                .Set("backgroundPools", Pools((Backdrop("BG", 60f), 3), (Backdrop("SpaceBG", 60f), 3), (Backdrop("UnderwaterBG", 60f), 3)))
                .Set("parallaxPools", Pools((Backdrop("Parallax", 40f), 3), (Backdrop("SpaceParallax", 40f), 3), (Backdrop("UnderwaterParallax", 40f), 3)))
                .Set("elevatorBGPools", Pools((Backdrop("ElevatorBG", 0f, 20f), 5)));

            MainAgent mainAgent = PlayerObject();
            GameObject cameraObject = Go("MainCamera", null, 0f, 3f, "MainCamera");
            cameraObject.transform.position = new Vector3(0f, 3f, -10f);
            cameraObject.AddComponent<Camera>().orthographicSize = 7f;
            CameraControl cameraControl = cameraObject.AddComponent<CameraControl>();
            GameObject deathCam = Go("DeathCam", null, 0f, 0f, null, false);
            deathCam.AddComponent<Camera>().targetTexture = new RenderTexture(256, 256, 16);

            Go("WorldGenerator").AddComponent<WorldGenerator>().Set("proceduralObjectStart", Go("WorldStart", null, -20f, 0f).transform)
                .Set("xVariations", new List<float> { 0f, 6f, 10f }).Set("yVariations", new List<float> { -2f, -1f, 1f, 2f });
            Go("Backgrounds").AddComponent<Backgrounds>().Set("proceduralObjectStart", Go("BackgroundsStart", null, -40f, 0f).transform);
            Go("Parallaxes").AddComponent<Parallaxes>().Set("proceduralObjectStart", Go("ParallaxesStart", null, -40f, 0f).transform);
            Go("ObstacleGenerator").AddComponent<ObstacleGenerator>();
            Go("DropsGenerator").AddComponent<DropsGenerator>();
            Go("TimeManager").AddComponent<TimeManager>();

            GameObject hud = Ui("HUD", canvas).gameObject;
            GameObject ghostObject = Go("Ghost", null, 0f, 6f);
            Collider(ghostObject, 1f, 2f, true);
            ghostObject.AddComponent<Animator>();
            Ghost ghost = ghostObject.AddComponent<Ghost>().Set("ghostName", Label("GhostName", ghostObject.transform)).Set("ghostRank", Label("GhostRank", ghostObject.transform));
            Go("GameAI").AddComponent<GameAI>().Set("ghost", ghostObject).Set("ghostComponent", ghost).Set("nextPlayer", Label("NextPlayer", hud.transform))
                .Set("online", Ui("Online", hud.transform, false)).Set("offline", Ui("Offline", hud.transform, false));

            TutorialPanel tutorialPanel = Ui("TutorialPanel", canvas, false).AddComponent<TutorialPanel>();
            tutorialPanel.Set("tutorialMessage", Label("TutorialMessage", tutorialPanel.transform));
            Go("Tutorial").AddComponent<Tutorial>().Set("tutorialEffect", Go("TutorialEffect", null, 0f, 0f, null, false)).Set("tutorialPanel", tutorialPanel)
                .Set("jumpArrow", Go("JumpArrow", null, 0f, 0f, null, false)).Set("doubleJumpArrow", Go("DoubleJumpArrow", null, 0f, 0f, null, false))
                .Set("tutorialObstacle", Go("TutorialObstacle", null, 0f, 0.5f, null, false));

            GameUI gameUI = Go("GameUI", canvas).AddComponent<GameUI>();
            Button pause = Button("Pause", hud.transform, gameUI.OnPauseClick);

            RevivePanel revivePanel = Panel<RevivePanel>("RevivePanel", canvas, out Transform reviveBox);
            revivePanel.Set("droplets", Label("ReviveDroplets", reviveBox)).Set("timerSlider", Picture("ReviveTimer", reviveBox))
                .Set("reviveCostText", Label("ReviveCost", reviveBox)).Set("messagePanel", message)
                .Set("inviteButton", Button("Invite", reviveBox, social.OnInviteFriends).gameObject)
                .Set("watchAdButton", Button("WatchAdRevive", reviveBox, ads.WatchAdForRevive).gameObject);
            Button("Revive", reviveBox, revivePanel.OnRevive);
            Button("ReviveClose", reviveBox, revivePanel.OnClose);
            GameObject deathCamPanel = Ui("DeathCamPanel", reviveBox);
            deathCamPanel.AddComponent<DeathCamPanel>().Set("best", Label("DeathCamBest", deathCamPanel.transform));

            RetryPanel retryPanel = Panel<RetryPanel>("RetryPanel", canvas, out Transform retryBox);
            retryPanel.Set("droplets", Label("RetryDroplets", retryBox)).Set("coins", Label("RetryChips", retryBox))
                .Set("distance", Label("RetryDistance", retryBox));
            Button("Retry", retryBox, retryPanel.OnRetry);
            Button("RetryMenu", retryBox, retryPanel.OnClose);
            Button("Share", retryBox, social.OnMultiShare);

            UpgradePanel upgradePanel = UpgradePanelObject(canvas, message, true);
            MissionsPanel missionsPanel = MissionsPanelObject(canvas, true);
            PausePanel pausePanel = Panel<PausePanel>("PausePanel", canvas, out Transform pauseBox);
            pausePanel.Set("pauseButton", pause.gameObject);
            Button("Resume", pauseBox, pausePanel.OnResume);
            Button("PauseMainMenu", pauseBox, pausePanel.OnMainMenu);

            gameUI.Set("distanceText", Label("Distance", hud.transform)).Set("timeText", Label("Time", hud.transform))
                .Set("coinsText", Label("Chips", hud.transform)).Set("dropletsText", Label("Droplets", hud.transform))
                .Set("missionMessage", Label("MissionMessage", hud.transform)).Set("revivePanel", revivePanel.gameObject)
                .Set("retryPanel", retryPanel.gameObject).Set("upgradePanel", upgradePanel.gameObject)
                .Set("missionsPanel", missionsPanel.gameObject).Set("pausePanel", pausePanel.gameObject).Set("pauseButton", pause)
                .Set("deathCam", deathCam).Set("confirmationPanel", confirmation)
                .Set("missionsScrollBar", Ui("MissionsScrollbar", hud.transform).AddComponent<Scrollbar>());

            gameDataObject.AddComponent<GameData>().Set("soundManager", sound).Set("vfxManager", vfx).Set("gameObjsManager", pools)
                .Set("mainAgent", mainAgent).Set("cameraControl", cameraControl).Set("ghost", ghost).Set("adsMngr", ads)
                .Set("googleAnalytics", analytics);
        }

        static List<GameObjectsManager.ObjectPool> Pools(params (GameObject prefab, int count)[] kinds)
        {
            var pools = new List<GameObjectsManager.ObjectPool>();
            foreach (var kind in kinds) pools.Add(new GameObjectsManager.ObjectPool().Set("prefab", kind.prefab).Set("count", kind.count));
            return pools;
        }

        /// <summary>The runner and its forms under MainAgent; magnet, shield and invisibility ride on the runner.</summary>
        static MainAgent PlayerObject()
        {
            GameObject main = Go("MainAgent");
            int playerLayer = LayerMask.NameToLayer("Player");

            GameObject agent = Go("Agent", main.transform, -6f, 1f, "Player");
            agent.layer = playerLayer;
            agent.AddComponent<Rigidbody2D>();
            Collider(agent, 1f, 2f);
            agent.AddComponent<Animator>();
            Agent agentScript = agent.AddComponent<Agent>().Set("cameraTarget", Go("AgentCameraTarget", agent.transform, 6f, 0f).transform);

            GameObject magnet = Go("AgentMagnet", agent.transform, 0f, 0f, null, false);
            magnet.AddComponent<AgentMagnet>();
            GameObject magnetParticle = Go("MagnetParticle", magnet.transform, 0f, 0f, null, false);
            GameObject shield = Go("AgentShield", agent.transform, 0f, 0f, null, false);
            Collider(shield, 3f, 3f, true);
            SpriteRenderer shieldRenderer = shield.AddComponent<SpriteRenderer>();
            shield.AddComponent<AgentShield>();
            GameObject shieldParticle = Go("ShieldParticle", shield.transform, 0f, 0f, null, false);
            GameObject invisibility = Go("AgentInvisibility", agent.transform, 0f, 0f, null, false);
            invisibility.AddComponent<AgentInvisibility>().Set("agent", agentScript);
            GameObject invisibilityParticle = Go("InvisibilityParticle", invisibility.transform, 0f, 0f, null, false);

            GameObject jetPack = Form("AgentJetPack", main.transform, true);
            GameObject jetPackParticle = Go("JetPackParticle", jetPack.transform);
            jetPackParticle.AddComponent<ParticleSystem>();
            jetPack.AddComponent<AgentJetPack>().Set("cameraTarget", Go("JetPackCameraTarget", jetPack.transform, 6f, 0f).transform)
                .Set("agentParticle", jetPackParticle);

            GameObject rocket = Form("AgentRocket", main.transform, false);
            rocket.GetComponent<BoxCollider2D>().isTrigger = true;
            rocket.AddComponent<AgentRocket>().Set("cameraTarget", Go("RocketCameraTarget", rocket.transform, 6f, 0f).transform)
                .Set("agentParticle", Go("RocketParticle", rocket.transform));

            GameObject rollerBlades = Form("AgentRollerBlades", main.transform, true);
            GameObject rollerBladesParticle = Go("RollerBladesParticle", rollerBlades.transform, 0f, 0f, null, false);
            rollerBlades.AddComponent<AgentRollerBlades>().Set("cameraTarget", Go("RollerBladesCameraTarget", rollerBlades.transform, 6f, 0f).transform)
                .Set("rollerBladeEffect", Go("BladeEffect", rollerBlades.transform).transform);

            return main.AddComponent<MainAgent>().Set("agent", agent).Set("agentJetPack", jetPack).Set("agentRollerBlades", rollerBlades)
                .Set("agentRocket", rocket).Set("agentMagnet", magnet).Set("agentShield", shield).Set("agentInvisibility", invisibility)
                .Set("shieldRenderer", shieldRenderer).Set("rollerBladesRenderer", rollerBlades.GetComponent<SpriteRenderer>())
                .Set("shieldParticle", shieldParticle).Set("magnetParticle", magnetParticle)
                .Set("rollerBladesParticle", rollerBladesParticle).Set("invisibilityParticle", invisibilityParticle);
        }

        static GameObject Form(string name, Transform parent, bool body)
        {
            GameObject form = Go(name, parent, 0f, 1f, "Player", false);
            form.layer = LayerMask.NameToLayer("Player");
            if (body) form.AddComponent<Rigidbody2D>();
            Collider(form, 1f, 2f);
            form.AddComponent<Animator>();
            form.AddComponent<SpriteRenderer>();
            return form;
        }

        static T Piece<T>(GameObject root, string type, float endX, float endY = 0f) where T : BaseProceduralObject =>
            root.AddComponent<T>().Set("objectType", type).Set("endPoint", Go("EndPoint", root.transform, endX, endY).transform)
                .Set("connectingObjects", new List<BaseProceduralObject>());

        /// <summary>A 30-unit platform from its root, its floor's top at the root's height.</summary>
        static GameObject PlatformPrefab(string type)
        {
            GameObject p = Go(type);
            Collider(Go("Floor", p.transform, 15f, -0.5f, "Floor"), 30f, 1f);
            Piece<Platform>(p, type, 30f).Set("safeSpot", Go("SafeSpot", p.transform, 5f, 1f).transform)
                .Set("obstaclePlaceHolder", Go("ObstaclePlaceHolder", p.transform, 15f, 0f).transform)
                .Set("dropsPlaceHolder", Go("DropsPlaceHolder", p.transform, 15f, 1f).transform);
            return Host.MakePrefab(p);
        }

        /// <summary>An elevator: its door trigger, car, shaft, exit platform, stations, backdrop
        /// starts and the landing marker that brings a flying runner down at its entrance.</summary>
        static GameObject ElevatorPrefab()
        {
            GameObject e = Go("Elevator", null, 0f, 0f, "Elevator");
            Collider(e, 4f, 4f, true, 10f, 2f);
            GameObject car = Go("Car", e.transform, 10f, 0f);
            Collider(Go("CarFloor", car.transform, 0f, -0.5f, "Floor"), 4f, 1f);
            GameObject exit = Go("ExitPlatform", e.transform, 20f, 0f);
            Collider(Go("ExitFloor", exit.transform, 5f, -0.5f, "Floor"), 10f, 1f);
            GameObject shaft = Go("Shaft", e.transform, 10f, 0f);
            Collider(Go("Landing", e.transform, -5f, 1f, "Landing"), 2f, 2f, true);
            var starts = new List<Transform>();
            for (int i = 0; i < 4; i++) starts.Add(Go("BgStart" + i, e.transform, 10f, 0f).transform);
            Piece<Elevator>(e, "Elevator", 20f).Set("safeSpot", Go("SafeSpot", e.transform, 2f, 1f).transform)
                .Set("animator", e.AddComponent<Animator>()).Set("center", Go("Center", e.transform, 10f, 1f).transform).Set("elevator", car.transform)
                .Set("elevatorExtended", new ElevatorExtented().Set("platform", exit.transform)).Set("bgStarts", starts)
                .Set("stations", new List<GameObject> { Go("StationUp", e.transform), Go("StationDown", e.transform) })
                .Set("beginStations", new List<GameObject> { Go("BeginStationSpace", e.transform), Go("BeginStationBase", e.transform) })
                .Set("elevatorBoundsCollider", Collider(shaft, 4f, 10f, true));
            return Host.MakePrefab(e);
        }

        static GameObject Pickup(string type, string tag)
        {
            GameObject p = Go(type, null, 0f, 0f, tag);
            Collider(p, 1f, 1f, true);
            Piece<BaseProceduralObject>(p, type, 0f);
            return Host.MakePrefab(p);
        }

        static GameObject PowerUpPrefab(string type, string kind, string tag)
        {
            GameObject p = Go(type, null, 0f, 0f, tag);
            Collider(p, 1f, 1f, true);
            Piece<PowerUp>(p, type, 0f).Set("powerUpType", kind);
            return Host.MakePrefab(p);
        }

        /// <summary>A forklift, missile or meteor: its root trigger, tagged with its type, starts it
        /// when the runner comes near; its body is what hits.</summary>
        static GameObject MovingObstaclePrefab(string type, string bodyTag, float speed)
        {
            GameObject o = Go(type, null, 0f, 0f, type);
            Collider(o, 30f, 12f, true);
            GameObject body = Go(type + "Body", o.transform, 0f, 1f, bodyTag);
            body.layer = LayerMask.NameToLayer("Obstacle");
            Collider(body, 3f, 2f);
            if (type == "Meteor") body.AddComponent<RockRotation>();
            var tyres = new List<Transform>();
            if (type == "ForkLift") for (int i = 0; i < 2; i++) tyres.Add(Go("Tyre" + i, body.transform, i * 2f - 1f, -1f).transform);
            Piece<MovingObstacle>(o, type, 0f).Set("speed", speed).Set("tyres", tyres).Set("obstacleT", body.transform)
                .Set("alertSign", Go("AlertSign", o.transform, 0f, 0f, null, false));
            return Host.MakePrefab(o);
        }

        static GameObject BoxPrefab()
        {
            GameObject b = Go("Box");
            var colliders = new List<Collider2D>();
            foreach (string part in new[] { "Side", "Top" })
            {
                GameObject c = Go("Box" + part, b.transform, 0f, part == "Top" ? 1.9f : 1f, "Box");
                c.layer = LayerMask.NameToLayer("Obstacle");
                colliders.Add(Collider(c, 2f, part == "Top" ? 0.2f : 1.8f));
            }
            Piece<WoodenBox>(b, "Box", 0f).Set("boxanimator", b.AddComponent<Animator>()).Set("sideCollider", colliders[0]).Set("topCollider", colliders[1]);
            return Host.MakePrefab(b);
        }

        static GameObject RockPrefab()
        {
            GameObject r = Go("Rock");
            var rocks = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                GameObject rock = Go("Rock" + i, r.transform, 0f, 0f, "Rock");
                rock.layer = LayerMask.NameToLayer("Obstacle");
                Collider(rock, 2f, 2f);
                rock.AddComponent<RockRotation>();
                rocks.Add(rock);
            }
            Piece<Rock>(r, "Rock", 0f).Set("rocks", rocks);
            return Host.MakePrefab(r);
        }

        /// <summary>A background, parallax or elevator backdrop piece; underwater backgrounds have a
        /// fish, space parallaxes their random backdrops.</summary>
        static GameObject Backdrop(string type, float endX, float endY = 0f)
        {
            GameObject b = Go(type);
            if (type == "UnderwaterBG") Go("Fish", b.transform, 10f, 5f).AddComponent<Animator>().gameObject.AddComponent<FishAnimation>();
            if (type != "SpaceParallax")
            {
                Piece<BaseProceduralObject>(b, type, endX, endY);
                return Host.MakePrefab(b);
            }
            var backdrops = new List<GameObject>();
            for (int i = 0; i < 3; i++) backdrops.Add(Go("SpaceBackdrop" + i, b.transform));
            Piece<SpaceParallax>(b, type, endX, endY).Set("parallaxes", backdrops).Set("basePosition", new Vector2(0f, 5f));
            return Host.MakePrefab(b);
        }
    }
}
