/*
 * Builds an ad control with one house banner that opens the social page when tapped. One of two
 * banner textures is picked at random when the control is created, sized to 480 by 80. If the
 * network is unavailable when the banner is tapped, the no-internet message is shown.
 */
using GlobalEngine.AdUtils;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework.Graphics;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWordsAndroid.Utils
{
    public class AdControlAndroid : AdControl
    {
        public AdControlAndroid(WordEngine wordEngine, Microsoft.Xna.Framework.Audio.SoundEffect click) : base(click)
        {
            // Next(0, 2) returns 0 or 1 because the upper bound is exclusive, so 0 gives
            // "BannerAd1" and 1 gives "BannerAd2".
            var adKey = "BannerAd" + (GlobalEngine.Base.RandomNumGen.Instance.Next(0, 2) == 0 ? "1" : "2");

            var data = new Texture(wordEngine.AssetManager.LoadKey<Texture2D>(adKey), wordEngine.SpriteBatch)
            {
                BoundingBox = {Size = new Vector2(480f, 80f)}
            };

            // The action only runs on a tap, so the network check happens then and not at
            // construction.
            var action = new System.Action(() =>
            {
                if (!FacebookPage.LaunchPage(wordEngine.NetworkHelper))
                {
                    GlobalEngine.MsgBoxUtils.MessageBox.Show(GlobalEngine.VarStorageUtils.Consts.Get<string>("NoInternetMsg"), GlobalEngine.MsgBoxUtils.MessageBoxButtons.Ok);
                }
            });
            // This is the only ad added here, so it is the single ad the control can show.
            AddAd(new HouseAd(data, action, wordEngine.InputManager));
        }
    }
}
