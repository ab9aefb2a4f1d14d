/*
 * Main menu screen: a MainView draws the menu and a MainMenuControl handles its input, both
 * created from the engine. The view gets a factory for separate asset managers over fresh content
 * managers. When the control raises its social-page event, the screen tries to open the page and
 * shows the no-internet message if there is no network. Update only runs while no other screen has
 * focus. Back sends the app to the background instead of closing the menu.
 */
using System;
using GlobalEngine.Base;
using FourWordsLibrary.Utils;
using GlobalEngine.ScreenUtils;
using FourWordsLibrary.Views;
using Microsoft.Xna.Framework;
using FourWordsLibrary.Controllers;
using FourWordsAndroid.Utils;
using GlobalEngineAndroid.Helpers;

using GlobalEngine.MsgBoxUtils;
using FourWordsLibrary;
namespace FourWordsAndroid.Screens
{
    class MainScreen : Screen, IHandleBackKeyPress
    {
        private readonly MainMenuControl _mainMenuControl;
        private readonly MainView _mainView;
        private readonly NetworkHelper _networkHelper;

        public MainScreen(Engine engine, object obj)
            : base(engine, obj)
        {
            BoundingBox.Rectangle = ((WordEngineBase)engine).ScreenSizeManager.ScreenSize;

            // Each call of this factory creates a new ContentManager rooted at "Content" that
            // shares the engine's asset locator.
            _mainView = new MainView(this, (WordEngineBase)engine, () => new GlobalEngine.AssetUtils.AssetManager(((WordEngineBase)engine).AssetManager.AssetLocator,
                    new Microsoft.Xna.Framework.Content.ContentManager(engine.ServiceProvider) { RootDirectory = "Content" }));

            _mainMenuControl = new MainMenuControl(_mainView, (WordEngineBase)engine);

            _mainMenuControl.LaunchFBPageTriggered += (sender, args) =>
            {
                // A false result means no network was found and no page was opened.
                bool networkAvailable = LaunchFBPage();

                if (!networkAvailable)
                    GlobalEngine.MsgBoxUtils.MessageBox.Show(GlobalEngine.VarStorageUtils.Consts.Get<string>("NoInternetMsg"), MessageBoxButtons.Ok);
            };

            // The handler above reads this field through LaunchFBPage, so it must be assigned
            // before the control first raises the event.
            _networkHelper = ((WordEngine)engine).NetworkHelper;
        }

        public override void Update(TimeSpan elapsedGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // This gate uses focus rather than coverage, so the menu view also pauses under popups
            // that only take focus.
            if (!otherScreenHasFocus)
            {
                _mainView.Update(elapsedGameTime);
            }
        }

        public override void Draw(Color tint)
        {
            SpriteBatchManager.Begin();

            _mainView.Draw(tint);

            DrawFade(Color.Black);

            SpriteBatchManager.End();
        }

        public override void HandleInput()
        {
            _mainMenuControl.HandleInput();
        }

        private bool LaunchFBPage()
        {
            return FacebookPage.LaunchPage(_networkHelper);
        }

        public void HandleBackKeyPress()
        {
            // Sends the whole task to the background, so pressing back on the main menu leaves the
            // app running instead of exiting it.
            Microsoft.Xna.Framework.Game.Activity.MoveTaskToBack(true);
        }
    }
}
