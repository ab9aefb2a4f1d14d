/*
 * Loads what the game needs at startup in one synchronous call. It deserializes the level pack
 * from Data/Levels.xml under the content root and grants the initial hints on first launch. It
 * then preloads every texture, sound and font found under their asset folders. LoadingComplete is
 * raised last, after LevelPack is set, so handlers can read it.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using FourWordsLibrary.Model;
using FourWordsLibrary.Utils;
using GlobalEngine.Helpers;
using System.IO;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;



namespace FourWordsLibrary.Controllers
{
	public class SplashControl
	{
		public virtual void BeginLoading(WordEngineBase engine)
		{
			string file = Path.Combine(engine.Content.RootDirectory, Path.Combine("Data","Levels.xml"));
			var doc = FileHelper.LoadXDoc(file);
			var serializer = new XmlSerializer(typeof(LevelPack));
			using (XmlReader reader = doc.CreateReader())
			{
				LevelPack = serializer.Deserialize(reader) as LevelPack;
			}

			// Runs only on first launch, so later starts do not grant the starting hints again.
			if (engine.SettingsStorage.IsFirstLaunch)
			{
				engine.HintManager.AddHints(Consts.Get<int>("InitialHints"));
				
			}

			var texturePaths = engine.AssetManager.AssetLocator.GetAllAssetPathsWithinDir("Textures");
			foreach (var texturePath in texturePaths)
			{
				engine.AssetManager.LoadPath<Texture2D>(texturePath);
			}
			var audioPaths = engine.AssetManager.AssetLocator.GetAllAssetPathsWithinDir("Audio");
			foreach (var audioPath in audioPaths)
			{
				engine.AssetManager.LoadPath<SoundEffect>(audioPath);
			}
			var fontPaths = engine.AssetManager.AssetLocator.GetAllAssetPathsWithinDir("Fonts");
			foreach (var fontPath in fontPaths)
			{
				engine.AssetManager.LoadPath<SpriteFont>(fontPath);
			}
			if(LoadingComplete != null)
				LoadingComplete(this, EventArgs.Empty);
		}

		public LevelPack LevelPack { get; private set; }

		public event EventHandler LoadingComplete;
	}
}
