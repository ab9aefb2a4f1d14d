/*
 * Builds Facebook feed-dialog share URLs for asking help with a level and for finishing every
 * level. Each link method starts from its matching params list and appends the app id,
 * SuccessUri's absolute form as the redirect and a touch display mode. It then joins every pair as
 * key=value with "&" after the dialog address. FBHelpArgs holds a level id and its word list.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FourWordsLibrary.Utils
{
    public static class FacebookLinkHelper
    {
        private const string AppID = "YOUR_FACEBOOK_APP_ID";

        /// <summary>
        /// A new Uri is built on every read, and its AbsoluteUri becomes the redirect_uri value.
        /// </summary>
        public static Uri SuccessUri
        {
            get
            {
                return new Uri("https://www.facebook.com/connect/login_success.html");
            }
        }

        /// <summary>
        /// Spaces inside each word become underscores, and the words are joined with " - ". For
        /// example, ["ice cream", "dog"] gives "ice_cream - dog". An empty list gives an empty
        /// string.
        /// </summary>
        public static string GetDescription(List<string> words)
        {
            string phrase = string.Empty;
            for (int i = 0; i < words.Count; i++)
            {
                string word = words[i];
                word = word.Replace(' ', '_');
                phrase += word;
                if (i < words.Count - 1)
                {
                    phrase += " - ";
                }
            }
            return phrase;
        }

        public static string GetHelpLink(string levelId, List<string> words)
        {
            // The level-specific pairs come first, so the URL order is link, picture, name,
            // caption, description, app_id, redirect_uri, display.
            List<KeyValuePair<string, string>> args = GetHelpParams(levelId, words);
            args.Add(new KeyValuePair<string, string>("app_id", AppID));
            args.Add(new KeyValuePair<string, string>("redirect_uri", SuccessUri.AbsoluteUri));
            args.Add(new KeyValuePair<string, string>("display", "touch"));

            StringBuilder builder = new StringBuilder("https://www.facebook.com/dialog/feed?");
            for (int i = 0; i < args.Count; i++)
            {
                builder.Append($"{args[i].Key}={args[i].Value}");
                // The separator goes only between pairs, so two pairs a=1 and b=2 give "a=1&b=2"
                // with no "&" at the end.
                if (i < args.Count - 1)
                {
                    builder.Append("&");
                }
            }
            return builder.ToString();
        }

        // For when you've gone through all the puzzles
        public static string GetWoohooLink(int totalLevelCount)
        {
            List<KeyValuePair<string, string>> args = GetWoohooParams(totalLevelCount);
            args.Add(new KeyValuePair<string, string>("app_id", AppID));
            args.Add(new KeyValuePair<string, string>("redirect_uri", SuccessUri.AbsoluteUri));
            args.Add(new KeyValuePair<string, string>("display", "touch"));

            StringBuilder builder = new StringBuilder("https://www.facebook.com/dialog/feed?");
            for (int i = 0; i < args.Count; i++)
            {
                builder.Append($"{args[i].Key}={args[i].Value}");
                if (i < args.Count - 1)
                {
                    builder.Append("&");
                }
            }
            return builder.ToString();
        }

        public static List<KeyValuePair<string, string>> GetHelpParams(string levelId, List<string> words)
        {
            List<KeyValuePair<string, string>> Args = new List<KeyValuePair<string, string>>();
            Args.Add(new KeyValuePair<string, string>("link", "https://fanpage.example/wordgames"));
            // The image file name is taken directly from the level id.
            Args.Add(new KeyValuePair<string, string>("picture", "http://images.example/puzzles/" + levelId + ".jpg"));
            // One word gets the singular heading. Any other count is written into the text, so 4
            // words give "these 4 words".
            Args.Add(new KeyValuePair<string, string>("name", words.Count == 1 ? "Help me unscramble this word!" : "Help me unscramble these " + words.Count + " words!"));
            Args.Add(new KeyValuePair<string, string>("caption", "Pic Words (iOS, Android, Windows)"));
            Args.Add(new KeyValuePair<string, string>("description", GetDescription(words)));
            return Args;
        }

        public static List<KeyValuePair<string, string>> GetWoohooParams(int totalLevelCount)
        {
            List<KeyValuePair<string, string>> Args = new List<KeyValuePair<string, string>>();
            Args.Add(new KeyValuePair<string, string>("link", "https://fanpage.example/wordgames"));
            Args.Add(new KeyValuePair<string, string>("picture", "http://images.example/puzzles/GameComplete.jpg"));
            Args.Add(new KeyValuePair<string, string>("name", "King of Pic Words"));
            Args.Add(new KeyValuePair<string, string>("caption", "Pic Words (iOS, Android, Windows)"));
            Args.Add(new KeyValuePair<string, string>("description", "I just finished all " + totalLevelCount + " levels of Pic Words!!!"));
            return Args;
        }
    }

    /// <summary>
    /// The constructor is the only place these properties are set. The list reference is stored
    /// exactly as passed in.
    /// </summary>
    public class FBHelpArgs
    {
        public string LevelId { get; private set; }
        public List<string> Words { get; private set; }

        public FBHelpArgs(string levelId, List<string> words)
        {
            LevelId = levelId;
            Words = words;
        }
    }
    
}
