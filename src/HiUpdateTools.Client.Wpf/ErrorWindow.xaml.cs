using System;

namespace HiUpdateTools.Client.Wpf
{
    public partial class ErrorWindow
    {
        private Exception _error;

        public ErrorWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The exception that failed the update; setting it shows it.
        /// </summary>
        public Exception Error
        {
            get { return _error; }
            set
            {
                _error = value;
                tbError.Text = value.ToString();
            }
        }
    }
}
