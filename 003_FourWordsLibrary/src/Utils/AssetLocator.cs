/*
 * Registers each asset name the game loads together with the folder it lives in, by passing the
 * name and folder to AddAssetLocation from the base class. Fixed lists cover the textures and the
 * miscellaneous textures. Each level id supplied by the caller is mapped to the level picture
 * folder, and fonts and sounds are added one by one. The names here match the keys that screens
 * pass to LoadKey, such as "Click".
 */
using System.Collections.Generic;
using GlobalEngine.AssetUtils;

namespace FourWordsLibrary.Utils
{
    public class AssetLocator : AssetLocatorBase
    {
        private const string TexDir = "Textures";
        private const string MiscTexDir = "MiscTextures";
        private const string AudioDir = "Audio";
        private const string RegularPackDir = "RegularPackPics";


        public AssetLocator(List<string> levelIds)
        {
            var texAssets = new List<string>
                {
                    "Arrow",
                    "BackBtn",
                    "Background",
                    "Btn",
                    "FacebookBtn",
                    "LetterBox",
                    "LetterBox2",
                    "LetterBox25",
                    "HintBtn",
                    "HintBanner",
                    "NextBtn",
                    "HintSymbol",
                    "HintIcon",
                    "MainTitle",
                    "LevelIndex",
                    "PicStack",
                    "OneHint",
                    "LoadingWheel",
                    "LetterShadow",
                    "BannerAd1",
                    "BannerAd2"
                };

            foreach (var asset in texAssets)
                AddAssetLocation(asset, TexDir);

            var miscTexAssets = new List<string>
                {
                    "ContentUpdates",
                    "FacebookLikeBtn",
                    "ReviewBtn",
                    "FreebiesTitle",
                    "Tutorial",
                    "GameOverMsg",
                    "WoohooBtn"
                };

            foreach (var asset in miscTexAssets)
                AddAssetLocation(asset, MiscTexDir);

            // Each level id is registered as its own asset name under the regular pack picture
            // folder; an empty list adds no entries.
            foreach (var asset in levelIds)
                AddAssetLocation(asset, RegularPackDir);

            // Fonts and audio are registered one call at a time instead of from lists, and each
            // call maps one name to one folder.
            AddAssetLocation("BoldFont", @"Fonts");
            AddAssetLocation("LargeBoldFont", @"Fonts");
            AddAssetLocation("RegularFont", @"Fonts");
            AddAssetLocation("LetterSwap", AudioDir);
            AddAssetLocation("WordLocked", AudioDir);
            AddAssetLocation("Click", AudioDir);
            AddAssetLocation("LevelSuccess", AudioDir);
            AddAssetLocation("GameOver", AudioDir);
            AddAssetLocation("Hint", AudioDir);
        }
    }
}
