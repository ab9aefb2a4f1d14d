/*
 * Builds the Android version of the game engine, wiring platform services into the shared engine
 * base. The constructor creates the network helper, then an asset manager whose locator knows
 * every level id in the level pack. The click sound for the ad control and the font for message
 * boxes are loaded through that asset manager, so it must exist first. The game store gets the
 * activity's billing service together with the base engine's hint manager and settings storage.
 * Last, each screen type is registered under a name and the factory is handed to the screen
 * manager.
 */
using System;
using FourWordsAndroid.Screens;
using FourWordsLibrary.Model;
using FourWordsLibrary.Screens;
using FourWordsLibrary.Utils;
using Android.App;
using GlobalEngine.AssetUtils;
using GlobalEngine.Helpers;
using GlobalEngine.MsgBoxUtils;
using GlobalEngine.ScreenUtils;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using GlobalEngineAndroid.Helpers;
using FourWordsLibrary;

namespace FourWordsAndroid.Utils
{
    public class WordEngine : WordEngineBase
    {
        public AdControlAndroid AdControl { get; private set; }
        public NetworkHelper NetworkHelper { get; private set; }
        public sealed override AssetManager AssetManager { get; protected set; }

        public WordEngine(Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice, IServiceProvider serviceProvider, string contentRootDirectory,Activity1 activity1)
            : base(graphicsDevice, serviceProvider, contentRootDirectory)
        {
            this.NetworkHelper = new NetworkHelper(activity1);
            var assetLocator =
                new AssetLocator(
                    PackManager.LevelPack.Levels.Select(level => level.Id).ToList());
            this.AssetManager = new AssetManager(assetLocator, Content);
            this.AdControl= new AdControlAndroid(this, this.AssetManager.LoadKey<SoundEffect>("Click"));
            MessageBox.Initialize(AssetManager.LoadKey<SpriteFont>("RegularFont"), this);
            // Each message box screen is created on demand with this engine and the parameters
            // passed at display time.
            MessageBox.SetMsgScreenFactory((@params) => new MsgScreenAndroid(this, @params));
            // Shares the base engine's hint manager and settings storage, so hints bought here
            // show up in the rest of the game.
            this.GameStore = new Utils.GameStore(activity1.BillingService, this.HintManager, this.SettingsStorage);
            var screenFactory = new ScreenFactory(this);
            // Only the splash screen comes from the shared library; the other registered screens
            // are Android types.
            screenFactory.AddScreen("Splash", (typeof(FourWordsLibrary.Screens.SplashScreen)));
            screenFactory.AddScreen("Main", (typeof(FourWordsAndroid.Screens.MainScreen)));
            screenFactory.AddScreen("Game", (typeof (FourWordsAndroid.Screens.GameScreen)));
            screenFactory.AddScreen("HintStore", (typeof (FourWordsAndroid.Screens.HintStoreScreen)));
            screenFactory.AddScreen("LevelSuccess", (typeof (FourWordsAndroid.Screens.LevelSuccessScreen)));
            screenFactory.AddScreen("GameOver", (typeof(FourWordsAndroid.Screens.GameOverScreenAndroid)));
            screenFactory.AddScreen("Freebies", (typeof(FourWordsAndroid.Screens.FreebiesScreen)));
            screenFactory.AddScreen("Tutorial", (typeof(FourWordsAndroid.Screens.TutorialScreen)));
            // Assigned after all registrations, so every name is already available when the
            // manager first uses the factory.
            this.ScreenManager.ScreenFactory = screenFactory;

        }

    }
}
