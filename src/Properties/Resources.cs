using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace UpdateTool.Properties
{
	[CompilerGenerated]
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (UpdateTool.Properties.Resources.resourceMan == null)
				{
					ResourceManager resourceManager = new ResourceManager("UpdateTool.Properties.Resources", typeof(UpdateTool.Properties.Resources).Assembly);
					UpdateTool.Properties.Resources.resourceMan = resourceManager;
				}
				return UpdateTool.Properties.Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return UpdateTool.Properties.Resources.resourceCulture;
			}
			set
			{
				UpdateTool.Properties.Resources.resourceCulture = value;
			}
		}
	}
}
