/*
 * Base engine for the word game, building its shared services in one fixed order. It creates the
 * global variable store and the screen-size manager. It reads the level pack from Data/Levels.xml
 * under the content root and points Consts at Data/Consts.xml. It then sets up settings and hints,
 * applies the saved sound setting and hands the levels to the PackManager. The asset manager, game
 * store and other protected setters are left to subclasses.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.Model;
using FourWordsLibrary.Utils;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.TouchInput;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FourWordsLibrary
{
    public abstract class WordEngineBase : Engine
    {
        public abstract AssetManager AssetManager { get; protected set; }
        public ScreenSizeManager ScreenSizeManager { get; protected set; }
        public GameStoreBase GameStore { get; protected set; }
        public SettingsStorage SettingsStorage { get; protected set; }
        public HintManager HintManager { get; protected set; }
        public JsonVarStorage VarStorage { get; private set; }
        public PackManager PackManager { get; private set; }

        protected WordEngineBase(GraphicsDevice graphicsDevice, IServiceProvider serviceProvider, string contentRootDirectory)
            : base(graphicsDevice, serviceProvider, contentRootDirectory)
        {
            VarStorage = new JsonVarStorage("GlobalVarStorage");

            var screenSize = ScreenSize;
            ScreenSizeManager = new ScreenSizeManager(new RectangleF(0, 0, screenSize.X, screenSize.Y));

            // Resolves to Content.RootDirectory/Data/Levels.xml using the platform's path
            // separator.
            var levelsPath = Path.Combine(Content.RootDirectory, Path.Combine("Data", "Levels.xml"));
            LevelPack levelPack;

            using (var reader = FileHelper.LoadXDoc(levelsPath).CreateReader())
                levelPack = new XmlSerializer(typeof(LevelPack)).Deserialize(reader) as LevelPack;

            Consts.SetSource(Path.Combine(Path.Combine(Content.RootDirectory, "Data"), "Consts.xml"));

            SettingsStorage = new SettingsStorage();
            HintManager = new HintManager();
            // SettingsStorage must exist first, because the saved SoundFx flag switches volume
            // fully on (1) or off (0).
            SoundManager.Instance.Volume = SettingsStorage.SoundFx ? 1 : 0;

            PackManager = new PackManager(levelPack);
        }
    }
}
