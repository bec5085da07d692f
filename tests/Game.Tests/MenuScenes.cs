using UnityEngine;

// The hospital as Host builds it, plus what the HUD's buttons reach there: the pause menu (uiGameMenu on gameMenuLayer),
// the stats window (the Canvas's second child), "Custom Buttons Group", the zoom buttons' holdButtons and the debug layer.
public static class MenuScenes
{
    public static void Install()
    {
        // Host's builder runs first, and the HUD extras are added only for the hospital, where the
        // uiController exists.
        Engine.SceneBuilder = n =>
        {
            if (Host.Scenes.TryGetValue(n, out var b)) b();
            if (n == "TestMapHospital") Hud(Object.FindObjectOfType<uiController>());
        };
    }

    static void Hud(uiController ui)
    {
        // The canvas is the grandparent of the bits label's text object.
        var canvas = ui.labels[0].text.transform.parent.parent;
        var menu = Host.Add<uiGameMenu>(ui.gameMenuLayer);
        Host.Widgets(menu, ui.gameMenuLayer.transform, "soundButton", "musicButton", "enLangIcon", "ruLangIcon");
        menu.soundButtonSprites = new[] { new Sprite(), new Sprite() };
        menu.musicButtonSprites = new[] { new Sprite(), new Sprite() };
        menu.langButtonSprites = new[] { new Sprite(), new Sprite() };
        // Index 1 makes it the canvas's second child, which is where the stats window is looked
        // for.
        Host.Obj("Stats Window", canvas, false).transform.SetSiblingIndex(1);
        Host.Obj("Wall Custom Window", Host.Obj("Custom Buttons Group", canvas).transform, false);
        Host.Add<holdButton>(ui.zoomInButton).buttonType = "Zoom In";
        Host.Add<holdButton>(ui.zoomOutButton).buttonType = "Zoom Out";
        Host.Add<debugLayer>(Host.Obj("Debug Layer", canvas));
    }
}
