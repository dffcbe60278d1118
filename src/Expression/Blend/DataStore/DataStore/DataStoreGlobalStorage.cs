/*
 * Holds the single shared value behind every DataStore instance and forwards its change notices to
 * each registered instance. Instances are held by weak reference, so registering does not keep
 * them alive, and collected ones are skipped when notifying.
 */
using Expression.Blend.DataStore.DataStore;
using System;
using System.Collections.Generic;

namespace Expression.Blend.DataStore.DataStore
{
    public class DataStoreGlobalStorage
    {
        /// <summary>
        /// The one shared instance that DataStore property accessors read and write.
        /// </summary>
        public static DataStoreGlobalStorage Singleton = new DataStoreGlobalStorage();
        private List < WeakReference > registrar;

        public bool Loading { get; set; }

        public DataStoreGlobalStorage()
        {
            registrar = new List<WeakReference>();
        }

        public void Register( DataStore dataStore )
        {
            registrar.Add( new WeakReference( dataStore ) );
        }

        public void OnPropertyChanged( string property )
        {
            foreach ( WeakReference wref in registrar )
            {
                DataStore ds = (DataStore)wref.Target;
                if ( ds != null )
                {
                    ds.FirePropertyChanged( property );
                }
            }
        }

        public bool AssignementAllowed
        {
            get
            {
                // While a DataStore loads its XAML after another one has registered, assignments
                // are ignored, so later instances cannot overwrite the value set by the first.
                if ( Loading && registrar.Count > 0 )
                    return false;
                else
                    return true;
            }
        }
        
        private string _Property1 = string.Empty;
        public string Property1
        {
            get { return _Property1; }
            set
            {
                if ( !AssignementAllowed )
                    return;
                
                // Setting an equal value raises no notification.
                if ( _Property1 != value )
                {
                    _Property1 = value;
                    OnPropertyChanged( "Property1" );
                }
            }
        }
    }
}
