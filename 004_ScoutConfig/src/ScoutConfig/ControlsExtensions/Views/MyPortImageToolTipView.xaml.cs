using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Interaction logic for MyPortImageToolTipView.xaml
    /// </summary>
    public partial class MyPortImageToolTipView : UserControl
    {
        /// <summary>
        /// Dependency property for the port image name
        /// </summary>
        public static DependencyProperty ImageNameProperty;

        /// <summary>
        /// Tooltip content that shows the port image name. The XAML binds its TextBlock to
        /// ImageName through the control's element name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyPortImageToolTipView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Port image name
        /// </summary>
        public string ImageName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetValue(ImageNameProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ImageNameProperty, value);
            }
        }

        /// <summary>
        /// Registers the property once, before any instance exists, so the ImageName accessors and
        /// the XAML binding can use it. ImageName starts as null, so the tooltip text stays empty
        /// until it is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static MyPortImageToolTipView()
        {
            //register the image name dependency property
            ImageNameProperty = DependencyProperty.Register("ImageName", typeof(string), typeof(MyPortImageToolTipView));
        }
    }

}
