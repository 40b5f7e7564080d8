/*
 * Shows a loading spinner. Nine ellipses are laid out on a circle when the page loads, and a
 * DispatcherTimer rotates SpinnerRotate by a fixed step on every tick. The timer runs while the
 * page is visible and is stopped on unload or when the page is hidden. Start and Stop attach and
 * detach the tick handler so that it is never attached twice. ChengeInfo replaces the text shown
 * in TxtInfo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;


namespace photoMan.Pages
{
    /// <summary>
    /// 加载界面
    /// </summary>
    public partial class PageLoading : Page
    {
        private readonly DispatcherTimer animationTimer;

        /// <summary>
        /// 构造
        /// </summary>
        public PageLoading()
        {
            InitializeComponent();
            // ContextIdle priority lets other dispatcher work run ahead of the ticks, which fire
            // every 90 ms.
            this.animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, this.Dispatcher);
            this.animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 90);
            Start();
        }

        /// <summary>
        /// 改变信息
        /// </summary>
        /// <param name="LoandingInfo"></param>
        public void ChengeInfo(string LoandingInfo)
        {
            TxtInfo.Text = LoandingInfo;
        }

        private void Start()
        {
            // Start the timer
            this.animationTimer.Tick -= new EventHandler(this.HandleAnimationTick);
            // Removing the handler before adding it means repeated Start calls, from the
            // constructor and from visibility changes, leave exactly one handler attached.
            this.animationTimer.Tick += new EventHandler(this.HandleAnimationTick);
            this.animationTimer.Start();
        }

        private void Stop()
        {
            // Stop the timer
            this.animationTimer.Stop();
            this.animationTimer.Tick -= new EventHandler(this.HandleAnimationTick);
        }

        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // Adds 38 degrees and wraps at 360; for example, 342 becomes 20.
            this.SpinnerRotate.Angle = (this.SpinnerRotate.Angle + 38) % 360;
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            const double offset =  Math.PI;
            // The circle has ten 36-degree slots but only nine ellipses, so one slot stays empty;
            // an offset of π puts C0 at the top.
            const double step = Math.PI*2 / 10;

            SetPosition(C0, offset, 0.0, step);
            SetPosition(C1, offset, 1.0, step);
            SetPosition(C2, offset, 2.0, step);
            SetPosition(C3, offset, 3.0, step);
            SetPosition(C4, offset, 4.0, step);
            SetPosition(C5, offset, 5.0, step);
            SetPosition(C6, offset, 6.0, step);
            SetPosition(C7, offset, 7.0, step);
            SetPosition(C8, offset, 8.0, step);
        }

        private void SetPosition(Ellipse ellipse, double offset, double posOffSet, double step)
        {
            // Center is (50, 50) with radius 50. For C0, sin π = 0 and cos π = -1 give Left 50 and
            // Top 0; C1, at π plus 36 degrees, lands at about Left 20.6 and Top 9.5.
            ellipse.SetValue(Canvas.LeftProperty, 50.0 + Math.Sin(offset + (posOffSet * step)) * 50.0);
            ellipse.SetValue(Canvas.TopProperty, 50.0 + Math.Cos(offset + (posOffSet * step)) * 50.0); 
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            this.Stop();
        }

        private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // True restarts the spinner, and false stops it so a hidden page does not keep
            // ticking.
            bool newValue = (bool)e.NewValue;
            if (newValue) this.Start();
            else this.Stop();
        }
    }
}
