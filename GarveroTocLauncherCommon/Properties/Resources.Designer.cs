namespace Garvero.Toc.Launcher.Common.Properties
{
    /// <summary>
    /// 强类型资源类，用于按名称读取 Properties/Resources.resx 中的图片与图标。
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Garvero.Toc.Launcher.Common.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap jindutiao_1_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("jindutiao_1_2"); }
        }

        internal static global::System.Drawing.Bitmap jindutiao_1_3
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("jindutiao_1_3"); }
        }

        internal static global::System.Drawing.Icon icon
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("icon"); }
        }
    }
}
