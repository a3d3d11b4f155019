namespace Garvero.Toc.Launcher.My7k7k.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("Garvero.Toc.Launcher.My7k7k.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap d1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("d1"); }
        }

        internal static global::System.Drawing.Bitmap d2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("d2"); }
        }

        internal static global::System.Drawing.Bitmap d1_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("d1_1"); }
        }

        internal static global::System.Drawing.Bitmap d1_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("d1_2"); }
        }

        internal static global::System.Drawing.Bitmap d1_3
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("d1_3"); }
        }

        internal static global::System.Drawing.Bitmap d1_4
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("d1_4"); }
        }

        internal static global::System.Drawing.Bitmap zhu
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("zhu"); }
        }

        internal static global::System.Drawing.Bitmap jindutiao1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("jindutiao1"); }
        }

        internal static global::System.Drawing.Bitmap jindutiao2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("jindutiao2"); }
        }

        internal static global::System.Drawing.Bitmap an1_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an1_1"); }
        }

        internal static global::System.Drawing.Bitmap an1_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an1_2"); }
        }

        internal static global::System.Drawing.Bitmap an1_3
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an1_3"); }
        }

        internal static global::System.Drawing.Bitmap an2_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an2_1"); }
        }

        internal static global::System.Drawing.Bitmap an2_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an2_2"); }
        }

        internal static global::System.Drawing.Bitmap an2_3
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an2_3"); }
        }

        internal static global::System.Drawing.Bitmap an4_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an4_1"); }
        }

        internal static global::System.Drawing.Bitmap an4_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an4_2"); }
        }

        internal static global::System.Drawing.Bitmap an4_3
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an4_3"); }
        }

        internal static global::System.Drawing.Bitmap an5_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an5_1"); }
        }

        internal static global::System.Drawing.Bitmap an5_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an5_2"); }
        }

        internal static global::System.Drawing.Bitmap an5_3
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("an5_3"); }
        }

        internal static global::System.Drawing.Bitmap guanbi1_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("guanbi1_1"); }
        }

        internal static global::System.Drawing.Bitmap guanbi1_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("guanbi1_2"); }
        }

        internal static global::System.Drawing.Bitmap guanbi1_3
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("guanbi1_3"); }
        }

        internal static global::System.Drawing.Bitmap suoxiao1_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("suoxiao1_1"); }
        }

        internal static global::System.Drawing.Bitmap suoxiao1_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("suoxiao1_2"); }
        }

        internal static global::System.Drawing.Bitmap suoxiao1_3
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("suoxiao1_3"); }
        }
    }
}
