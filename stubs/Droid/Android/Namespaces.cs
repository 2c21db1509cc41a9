// Stand-in for namespaces of the Android SDK, the support libraries and Java that the code imports but takes no type from (see README).
namespace Android.Animation { internal static class Namespace { } }
namespace Android.Appwidget { internal static class Namespace { } }
namespace Android.Gms.Common { internal static class Namespace { } }
namespace Android.Graphics.Drawables.Shapes { internal static class Namespace { } }
namespace Android.Media { internal static class Namespace { } }
namespace Android.Net.Wifi { internal static class Namespace { } }
namespace Android.Support.V4.Content { internal static class Namespace { } }
namespace Android.Support.V4.Graphics { internal static class Namespace { } }
namespace Android.Support.V4.Graphics.Drawable { internal static class Namespace { } }
namespace Android.Systems { internal static class Namespace { } }
namespace Java.Net { internal static class Namespace { } }
