// The quest window (loaded additively by QuestInstaller): its SceneContext runs QuestUIInstaller (the pool of
// quest views) and binds the detail panel; the list, the detail panel and the quest button.
using Core.QuestSystem;
using GameUI;
using GameUI.Quest;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>
    /// Everything of the window sits under QuestRoot, which is hidden at the end and handed to
    /// QuestUIProxy; the HUD quest button lives outside the root, so it stays visible while the
    /// window is closed.
    /// </summary>
    [Scene("QuestPanel")]
    static void QuestPanel()
    {
        var canvas = Add<Canvas>("QuestCanvas");
        var root = Go("QuestRoot", canvas);

        var info = Add<QuestUIInfo>("QuestInfo", root.transform);
        var enabled = Go("Enabled", info);
        // Two condition slots and three reward slots; both sets and both roots share the Enabled
        // object, so hiding Enabled hides conditions, rewards, texts and the reward button
        // together.
        var conditions = new[] { InfoSlot("Condition1", enabled), InfoSlot("Condition2", enabled) };
        var rewards = new[] { InfoSlot("Reward1", enabled), InfoSlot("Reward2", enabled), InfoSlot("Reward3", enabled) };
        info.Set("_rewardRoot", enabled.transform).Set("_rewardSlots", rewards)
            .Set("_conditionRoot", enabled.transform).Set("_conditionSlots", conditions)
            .Set("_questInfo", Label("QuestText", enabled.transform)).Set("_questName", Label("QuestName", enabled.transform))
            .Set("_enabledContent", enabled).Set("_disabledContent", Go("Disabled", info))
            .Set("_rewardButton", Btn("ApplyReward", enabled.transform, info.BtnApplyReward));

        var list = Add<QuestUIController>("QuestList", root.transform);
        list.Set("_questViewsContent", Go("Content", list).transform);
        // Each tab passes its TabType value cast to int into SetContent on the list.
        Btn("ActiveTab", list, () => list.SetContent((int)TabType.Active));
        Btn("CompletedTab", list, () => list.SetContent((int)TabType.Completed));
        Btn("CloseQuests", root.transform, () => root.SetActive(false));

        // The quest view is made as a prefab rather than a scene object because QuestUIInstaller
        // gets it as its prototype; its click goes through PersistentCall to BtnShowInfo, since a
        // listener added with AddListener is not serialized and would not be carried to copies
        // made from it.
        var view = GameObject.CreatePrefab("QuestView");
        var questView = view.AddComponent<QuestUIView>();
        questView.Set("_headerLabel", Label("Header", questView)).Set("_progressBars", new[] { Add<Slider>("Progress", questView) });
        view.AddComponent<Button>();
        view.AddComponent<PersistentCall>().Set(questView, "BtnShowInfo");

        // The SceneContext runs only the installers in its Installers list, so both installers are
        // added to it explicitly after being attached to its object.
        var context = Add<SceneContext>("QuestUIContext");
        var installer = context.gameObject.AddComponent<QuestUIInstaller>().Set("_questViewPrototype", view);
        context.gameObject.AddComponent<QuestUIInfoInstaller>().Info = info;
        context.Installers.Add(installer);
        context.Installers.Add(context.GetComponent<QuestUIInfoInstaller>());

        Add<QuestUIProxy>("QuestUIProxy", canvas).Set("_questRoot", root);
        var hud = Go("QuestHud", canvas);
        var button = Btn("QuestButton", hud.transform);
        var questButton = button.gameObject.AddComponent<QuestButton>();
        var notification = button.gameObject.AddComponent<QuestUINotification>().Set("_newInfoImage", Add<Image>("NewInfo", button));
        // Click order: BtnShowUI runs first, then HideBtn clears the new-info mark, then the
        // reporter listener added by ReportsMenu.
        button.onClick.AddListener(questButton.BtnShowUI);
        button.onClick.AddListener(notification.HideBtn);
        ReportsMenu(button);
        root.SetActive(false);
    }

    /// <summary>A button that opens a menu tells the quests so (QuestUIReporter: "OpenMenu" with the button's name).</summary>
    static void ReportsMenu(Button button)
    {
        var reporter = button.gameObject.AddComponent<QuestUIReporter>();
        // The report carries button.name, so renaming a button changes what the quests receive.
        button.onClick.AddListener(() => reporter.ReportUIEvent(button.name));
    }

    static QuestInfoSlot InfoSlot(string name, GameObject parent)
    {
        var slot = Add<QuestInfoSlot>(name, parent.transform);
        // Each slot gets its own Image and Count label as children.
        return slot.Set("_image", Add<Image>("Image", slot)).Set("_countText", Label("Count", slot));
    }
}

/// <summary>The scene's own binding of its detail panel (a ZenjectBinding in the scene file).</summary>
public class QuestUIInfoInstaller : MonoInstaller<QuestUIInfoInstaller>
{
    /// <summary>
    /// Assigned by the scene setup before the context installs; this exact object is what gets
    /// bound.
    /// </summary>
    public QuestUIInfo Info;

    public override void InstallBindings()
    {
        // Any class injected with QuestUIInfo in this context receives this one detail panel.
        Container.Bind<QuestUIInfo>().FromInstance(Info);
    }
}
