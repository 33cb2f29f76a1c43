/*
 * Checks the localized labels: with no Language pair they show the default words in Vazir fonts,
 * with Language 1 the English ones in Roboto, and the editor menu commands refill and print a
 * label.
 */
using RTLTMPro;
using UnityEngine;
using Xunit;

public class LanguageTests
{
    static RTLTextMeshPro Label(string _name) => GameObject.Find(_name).GetComponent<RTLTextMeshPro>();

    [Fact]
    public void LabelsShowTheSavedLanguagesWordFontAndMaterial()
    {
        Start.Game();
        Assert.Equal("شروع بازی", Label("PlayLabel").text);
        Assert.Equal("Vazir", Label("PlayLabel").font.name);
        Assert.Equal("Vazir Outline", Label("PlayLabel").fontMaterial.name);
        Assert.Equal("Vazir Normal", Label("ShopLabel").fontMaterial.name);

        Start.Game(("Language", "1"));
        Assert.Equal("Play now", Label("PlayLabel").text);
        Assert.Equal("Roboto", Label("PlayLabel").font.name);
        Assert.Equal("Shop", Label("ShopLabel").text);
    }

    [Fact]
    public void TheEditorCommandsFillALabelAndPrintItsCharacters()
    {
        Start.Game();
        Label("ShopLabel").text = "";
        Scene.Menu("ShopLabel", "-> Update");
        Assert.Equal("فروشگاه", Label("ShopLabel").text);

        Scene.Menu("ShopLabel", "Print UniCode");
        Assert.Contains("فروشگاه_\\u0641", Start.log.ToString());
        Assert.Contains("فروشگاه_\\u0647", Start.log.ToString());
    }
}
