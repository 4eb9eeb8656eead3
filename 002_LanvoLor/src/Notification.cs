namespace LanvoLor
{
    using System.Data;
    using System.ComponentModel;

    /// <summary>
    /// A notification with change notification for binding
    /// </summary>
   public class Notification : INotifyPropertyChanged
	{
		private string message;
		private int id;
		private string imageUrl;
		private string title;
        private DataTable nDataTbl;

		public string Message
		{
			get { return message; }
			set
			{
				// Raises PropertyChanged only on a real change, so bindings are not refreshed for
				// the same value.
				if (message != value)
				{
					message = value;
					OnPropertyChanged("Message");
				}
			}
		}

		/// <summary>
		/// Gets or sets the ID of this notification
		/// </summary>
		public int Id
		{
			get { return id; }
			set
			{
				if (id != value)
				{
					id = value;
					OnPropertyChanged("Id");
				}
			}
		}

		/// <summary>
		/// Gets or sets the image URI of this notification
		/// </summary>
		public string ImageUrl
		{
			get { return imageUrl; }
			set
			{
				if (imageUrl != value)
				{
					imageUrl = value;
					OnPropertyChanged("ImageUrl");
				}
			}
		}

		/// <summary>
		/// Gets or sets the title of this notification
		/// </summary>
		public string Title
		{
			get { return title; }
			set
			{
				if (title != value)
				{
					title = value;
					OnPropertyChanged("Title");
				}
			}
		}
        public DataTable NDataTbl
		{
            get { return nDataTbl; }
			set
			{
                // Compares by reference, so editing rows inside the same table raises nothing
                // here.
                if (nDataTbl != value)
				{
                    nDataTbl = value;
					OnPropertyChanged("NDataTbl");
				}
			}
		}
		#region Implementation of INotifyPropertyChanged

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null handler.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

		#endregion
	}
}
