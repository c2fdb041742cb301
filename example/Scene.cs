// The scene that a Unity scene file holds for the game: its objects, their components, the public
// fields that the inspector sets, and each button's onClick list. It holds no game rule.
using System.Linq;
using UnityEngine;

public static class Scene
{
    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static UISprite Sprite(string name, GameObject parent, bool active = true)
    {
        UISprite sprite = Make(name, parent, active).AddComponent<UISprite>();
        sprite.spriteName = name;
        return sprite;
    }

    static UILabel Label(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<UILabel>();
    }

    static GameObject Button(string name, GameObject parent, params EventDelegate.Callback[] onClick)
    {
        GameObject go = Sprite(name, parent).gameObject;
        go.AddComponent<UIButton>().onClick.AddRange(onClick.Select(c => new EventDelegate(c)));
        return go;
    }

    static EventDelegate.Callback Switch(GameObject off, GameObject on)
    {
        return () => { off.SetActive(false); on.SetActive(true); };
    }

    public static void Build()
    {
        EngineLoop.Reset();
        GameObject root = Make("UI Root", null, false);
        GameObject prefabs = Make("Prefabs", null, false);
        GameObject camera = Make("Camera", root);
        camera.transform.localPosition = new Vector3(0, 0, -10);
        UICamera.currentCamera = camera.AddComponent<Camera>();

        GameObject menuWnd = Make("MainMenu", root);
        GameObject mapWnd = Make("MapWnd", root, false);
        GameObject levelWnd = Make("LevelWnd", root, false);
        GameObject shopWnd = Make("ShopWnd", root, false);

        GameObject controller = Make("GameController", root);
        GameController game = controller.AddComponent<GameController>();
        game.url = "https://example.com/game";
        game.title = "Hex tubes";
        game.description = "Swap the cells & run the mechanism";
        game.imageUrl = "https://example.com/game.png";
        CompleteProject.Purchaser purchaser = controller.AddComponent<CompleteProject.Purchaser>();
        AdManager ads = controller.AddComponent<AdManager>();
        SetGoogleAnalytics analytics = controller.AddComponent<SetGoogleAnalytics>();
        analytics.googleAnalytics = controller.AddComponent<GoogleAnalyticsV4>();
        Audio audio = controller.AddComponent<Audio>();

        // main menu
        MainMenu share = menuWnd.AddComponent<MainMenu>();
        share.url = game.url;
        share.title = game.title;
        share.description = game.description;
        share.imageUrl = game.imageUrl;
        share.facebookAppId = "1234567890";
        Button("ButtonVK", menuWnd, share.ShareVK);
        Button("ButtonTwitter", menuWnd, share.ShareTwitter);
        Button("ButtonFacebook", menuWnd, share.ShareFacebook);
        Button("ButtonPlay", menuWnd, Switch(menuWnd, mapWnd));
        UILabel score = Label("Score", menuWnd);
        score.gameObject.AddComponent<UpdateScore>().score = new[] { score.gameObject };
        EventDelegate.Callback[] audioCalls = { audio.OffMusic, audio.OnMusic, audio.OffSound, audio.OnSound };
        GameObject[] audioButtons = new[] { "MusicOn", "MusicOff", "SoundOn", "SoundOff" }.Select((n, i) => Button(n, menuWnd, audioCalls[i])).ToArray();
        for (int i = 0; i < 4; i++)
        {
            audioButtons[i].GetComponent<UIButton>().onClick.Add(new EventDelegate(Switch(audioButtons[i], audioButtons[i ^ 1])));
            audioButtons[i].SetActive(false);
        }
        audio.audio_buttons = audioButtons;
        GameObject continueWnd = Make("ContinueWnd", menuWnd, false);
        SetActiveGO closeContinue = continueWnd.AddComponent<SetActiveGO>();
        Button("ButtonContinue", continueWnd, Switch(menuWnd, levelWnd), closeContinue.Disable);
        Button("CloseContinue", continueWnd, closeContinue.Disable);
        MainMenuScript menuScript = menuWnd.AddComponent<MainMenuScript>();
        menuScript.controller = game;
        menuScript.continueWnd = continueWnd;

        // map
        GameObject step = Make("Step", prefabs);
        step.AddComponent<UIWidget>().width = 160;
        step.AddComponent<UIButton>();
        Step steps = step.AddComponent<Step>();
        steps.closed_img = Sprite("closed", step).gameObject;
        steps.done_img = Sprite("done", step).gameObject;
        steps.next_img = Sprite("next", step).gameObject;
        steps.level_label = Label("label", step).gameObject;
        Map map = mapWnd.AddComponent<Map>();
        map.controller = game;
        map.wndLevel = levelWnd;
        map.mapCell = step;
        map.parentCell = Make("Container", Make("Scroll", mapWnd)).transform;
        map.parentCell.gameObject.AddComponent<UIWidget>().width = 1080;
        GameObject toggle = Make("OpenLevels", mapWnd);
        toggle.AddComponent<UIToggle>();
        toggle.AddComponent<UIButton>();
        toggle.AddComponent<OpenLevels>().map = map;
        Button("ButtonMenu", mapWnd, Switch(mapWnd, menuWnd));

        // level
        GameObject cell = Make("Cell", prefabs);
        cell.AddComponent<CellManager>();
        cell.AddComponent<CellData>();
        cell.AddComponent<CellDragAndDrop>().target = cell.transform;
        CellGetChild child = cell.AddComponent<CellGetChild>();
        child.light_img = Enumerable.Range(0, 6).Select(s => Sprite("light" + s, cell, false).gameObject).ToArray();
        foreach (GameObject light in child.light_img)
            light.AddComponent<TweenColor>().enabled = false;
        child.normalImg = Sprite("normal", cell).gameObject;
        UIWidget frame = cell.AddComponent<UIWidget>();
        frame.width = 374;
        frame.height = 324;
        cell.AddComponent<UIButton>();
        cell.AddComponent<UIPlaySound>();

        Level level = levelWnd.AddComponent<Level>();
        level.cell = cell;
        level.board = Make("Board", levelWnd).transform;
        level.board.localPosition = new Vector3(0, -100, 0);
        GameObject mechanismWnd = Make("MechanismWnd", levelWnd);
        level.mechanism = mechanismWnd.AddComponent<Mechanism>();
        level.mechanism.mechanism = new[] { "Mechanism1", "Mechanism2" }.Select(n => Sprite(n, mechanismWnd, false).gameObject).ToArray();
        level.mechanism.boilers = new[] { "Boiler1", "Boiler2" }.Select(n => Sprite(n, mechanismWnd, false).gameObject).ToArray();
        foreach (GameObject part in level.mechanism.mechanism.Concat(level.mechanism.boilers))
        {
            part.GetComponent<UISprite>().height = 120;
            TweenColor on = Sprite("on", part).gameObject.AddComponent<TweenColor>();
            on.duration = 2f;
            on.enabled = false;
        }
        GameObject promptButton = Button("ButtonPrompt", levelWnd, analytics.SendPromptLevel);
        promptButton.AddComponent<Prompt>().wndShop = shopWnd;
        level.promptLabel = Label("Label", promptButton);
        level.promptArmed = Sprite("Armed", promptButton, false).gameObject;
        UILabel levelLabel = Label("LevelLabel", levelWnd);
        levelLabel.gameObject.AddComponent<UILocalize>();
        levelLabel.gameObject.AddComponent<UpdateNumberLevel>();
        EventDelegate.Callback toMap = () => { ads.HideBanner(); levelWnd.SetActive(false); mapWnd.SetActive(true); };
        level.winPanel = Make("WinPanel", levelWnd, false);
        Button("ButtonMap", level.winPanel, level.winPanel.AddComponent<SetActiveGO>().Disable, toMap);
        Button("ButtonRestart", levelWnd, analytics.SendRestartLevel, () => { levelWnd.SetActive(false); levelWnd.SetActive(true); });
        Button("ButtonBack", levelWnd, toMap);

        // shop
        Shop shop = shopWnd.AddComponent<Shop>();
        shop.wndLevel = levelWnd;
        shop.wndMechanism = mechanismWnd;
        shop.tutorial_share = Make("TutorialShare", shopWnd, false);
        Button("TutorialClose", shop.tutorial_share, shop.tutorial_share.AddComponent<SetActiveGO>().Disable);
        Label("CountPromptShop", shopWnd);
        Button("ButtonShare", shopWnd, shop.PromptShare);
        Button("ButtonVideo", shopWnd, ads.ShowRewardVideo);
        Button("Prompt10", shopWnd, shop.Prompt10);
        Button("Prompt35", shopWnd, shop.Prompt35);
        Button("Prompt55", shopWnd, shop.Prompt55);
        Button("PromptUnlim", shopWnd, shop.PromptUnlim);
        Button("AdDelete", shopWnd, shop.AdDelete);
        Button("ButtonRestore", shopWnd, purchaser.RestorePurchases);
        Button("CloseShop", shopWnd, shopWnd.AddComponent<SetActiveGO>().Disable);

        Make("PayScreen", root).AddComponent<Facebook.Unity.Example.Pay>();

        root.SetActive(true);
    }
}
