namespace SureLockWin8.Model
{
    public class KeyNodeModel
    {
        public string Key { set; get; }
        public ushort scanCode { set; get; }
    }
}
