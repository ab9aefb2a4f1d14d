// Stand-in for Facebook sign-in. OpenForPublish signs in at once with the requested
// permissions and hands the login result back through the activity's OnActivityResult, as the
// login screen would; the feed dialog's Show prints the post's parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.FacebookBinding
{
    public enum SessionLoginBehavior
    {
        SsoWithFallback,
        SsoOnly,
        SuppressSso
    }

    public class Session
    {
        private const int LoginRequestCode = 64206;

        private OpenRequest _pendingLogin;

        public static Session ActiveSession { get; set; }

        public bool IsOpened { get; private set; }
        public IList<string> Permissions { get; private set; }

        private Session()
        {
            Permissions = new List<string>();
        }

        public void OpenForPublish(OpenRequest request)
        {
            _pendingLogin = request;
            Console.WriteLine("Facebook: signing in with " + string.Join(", ", request.Permissions));
            Console.Out.Flush();
            request.Activity.DeliverActivityResult(LoginRequestCode, Result.Ok, new Intent("com.facebook.LOGIN"));
        }

        public bool OnActivityResult(Activity activity, int requestCode, int resultCode, Intent data)
        {
            if (requestCode != LoginRequestCode || _pendingLogin == null)
                return false;

            if (resultCode == (int)Result.Ok)
            {
                IsOpened = true;
                foreach (var permission in _pendingLogin.Permissions.Where(p => !Permissions.Contains(p)))
                    Permissions.Add(permission);
            }
            _pendingLogin = null;
            return true;
        }

        public class Builder
        {
            public Builder(Context context)
            {
            }

            /// <summary>
            /// The id is dropped here. The real builder gives the session this app id.
            /// </summary>
            public Builder SetApplicationId(string applicationId)
            {
                return this;
            }

            public Session Build()
            {
                return new Session();
            }
        }

        public class OpenRequest
        {
            public Activity Activity { get; private set; }
            public IList<string> Permissions { get; private set; }

            public OpenRequest(Activity activity)
            {
                Activity = activity;
                Permissions = new List<string>();
            }

            public OpenRequest SetPermissions(IList<string> permissions)
            {
                Permissions = new List<string>(permissions);
                return this;
            }

            public OpenRequest SetLoginBehavior(SessionLoginBehavior behavior)
            {
                // The behaviour is ignored here. The real SDK uses it to choose between the
                // Facebook app and a web login.
                return this;
            }
        }
    }
}

namespace Xamarin.FacebookBinding.Widget
{
    public class WebDialog : Dialog
    {
        private readonly Bundle _parameters;

        private WebDialog(Bundle parameters)
        {
            _parameters = parameters;
        }

        public override void Show()
        {
            Console.WriteLine("Facebook feed post: " + string.Join("; ", _parameters.Strings.Select(p => p.Key + "=" + p.Value)));
            Console.Out.Flush();
        }

        public class FeedDialogBuilder
        {
            private readonly Bundle _parameters;

            public FeedDialogBuilder(Context context, Session session, Bundle parameters)
            {
                _parameters = parameters;
            }

            public WebDialog Build()
            {
                return new WebDialog(_parameters);
            }
        }
    }
}
