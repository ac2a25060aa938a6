namespace Valtanix.UI.PredefinedWindows
{
    public class MessageDialogContent
    {
        public string Title;
        public string Text;
        public string[] Buttons;
    }
}
