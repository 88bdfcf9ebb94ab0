// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the phone's on-screen keyboard: a desktop
// has a real keyboard, so it only keeps the Enabled flag that the program sets.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public bool Enabled { get; set; }
    }
}
