namespace MidaRen.Properties
{
    /// <summary>
    /// 强类型资源类（图片为空白占位图）
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("MidaRen.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap wellevo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("wellevo"); }
        }

        internal static System.Drawing.Bitmap PartsSearch
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("PartsSearch"); }
        }
    }
}
