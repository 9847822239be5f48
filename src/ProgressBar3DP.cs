/*
 * Shows a small topmost dialog with a caption and a progress bar for work done on the UI thread.
 * Callers set Label and ProgressBarMax before constructing it. The form registers itself as the
 * open instance, the work then sets IntProgressBarInc, and disposal clears that registration.
 */
using System;
using System.Windows.Forms;

namespace RS_3DP
{
    public class ProgressBar3DP : Form
    {
        public static int ProgressBarMax;
        public static int ProgressBarStep;
        public static string Label;

        private static int s_progressBarInc;
        private static ProgressBar3DP s_openProgressBar;

        private System.Windows.Forms.Label lblProgress;
        private ProgressBar progressBar;

        // the work runs on the UI thread: every ProgressBarStep increments the bar is set and painted
        public static int IntProgressBarInc
        {
            get { return s_progressBarInc; }
            set
            {
                s_progressBarInc = value;
                // Step 5 repaints at counts 5, 10 and 15; a step of zero throws
                // DivideByZeroException while a form is open.
                if (s_openProgressBar != null && s_progressBarInc % ProgressBarStep == 0)
                {
                    // Clamped because ProgressBar throws when Value exceeds Maximum.
                    s_openProgressBar.progressBar.Value = Math.Min(s_progressBarInc, s_openProgressBar.progressBar.Maximum);
                    s_openProgressBar.Refresh();
                }
            }
        }

        public ProgressBar3DP()
        {
            InitializeComponent();
            s_progressBarInc = 0;
            lblProgress.Text = Label;
            progressBar.Maximum = ProgressBarMax;
            s_openProgressBar = this;
            Disposed += (s, e) => { if (s_openProgressBar == this) s_openProgressBar = null; };
        }

        private void InitializeComponent()
        {
            this.lblProgress = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.Location = new System.Drawing.Point(12, 12);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(22, 13);
            this.lblProgress.TabIndex = 0;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 34);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(360, 20);
            this.progressBar.TabIndex = 1;
            // 
            // ProgressBar3DP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 66);
            this.ControlBox = false;
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ProgressBar3DP";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "3DP";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
