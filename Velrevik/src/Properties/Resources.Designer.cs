using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Velrevik.Properties {
    [DebuggerNonUserCode()]
	internal class Resources {
        #region Class variables

        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        #endregion

        #region Public members

        internal Resources()
        {
            //Nothing to do here
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager temp = new ResourceManager("Velrevik.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
            set { resourceCulture = value; }
		}

		internal static string ColorTranslatorFromHtmlFailedException
		{
			get { return ResourceManager.GetString("ColorTranslatorFromHtmlFailedException", resourceCulture); }
		}

        #endregion
    }
}
