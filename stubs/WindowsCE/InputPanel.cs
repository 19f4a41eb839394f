// Stand-in for the Windows CE soft keyboard (Microsoft.WindowsCE.Forms.InputPanel of the
// .NET Compact Framework). The desktop has no soft keyboard, so the component does nothing.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel : Component
	{
		public InputPanel(IContainer container)
		{
			container.Add(this);
		}
	}
}
