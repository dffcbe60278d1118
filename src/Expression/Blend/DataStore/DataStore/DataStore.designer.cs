namespace Expression.Blend.DataStore.DataStore
{
    using System;


    using System.ComponentModel;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;

    using System.Windows.Resources;

    using System.Windows.Threading;

    using Expression.Blend.DataStore;

    public class DataStore : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void FirePropertyChanged( string propertyName )
        {
            OnPropertyChanged( propertyName );
        }

        protected virtual void OnPropertyChanged( string propertyName )
        {
            if ( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }

        public DataStore()
        {
            try
            {
                Uri resourceLocater = new Uri("/WiFiOTA;component/DataStore/DataStore/DataStore.xaml", System.UriKind.Relative);

                if ( Application.GetResourceStream( resourceLocater ) != null )
                {
                    DataStoreGlobalStorage.Singleton.Loading = true;
                    try
                    {
                        Application.LoadComponent( this, resourceLocater );
                    }
                    finally
                    {
                        DataStoreGlobalStorage.Singleton.Loading = false;
                    }

                    DataStoreGlobalStorage.Singleton.Register( this );
                }
            }
            catch
            {
            }
        }

        #region PropertyAccessors

        public string Property1
        { 
            get { return DataStoreGlobalStorage.Singleton.Property1; }
            set { DataStoreGlobalStorage.Singleton.Property1 = value; }
        }

        #endregion        
    }
}
