using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace EditerDwsTool.Properties;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[CompilerGenerated]
[DebuggerNonUserCode]
internal class Resources
{
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal Resources()
	{
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static ResourceManager ResourceManager
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (resourceMan == null)
			{
				ResourceManager resourceManager = new ResourceManager("EditerDwsTool.Properties.Resources", typeof(Resources).Assembly);
				resourceMan = resourceManager;
			}
			return resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static CultureInfo Culture
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return resourceCulture;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			resourceCulture = value;
		}
	}
}
