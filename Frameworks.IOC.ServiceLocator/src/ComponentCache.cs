/*
 * Hashtable keyed by component name that constructs and stores Component objects; its typed
 * indexer returns null for a missing name or a value that is not a Component.
 */
using System;

namespace Frameworks.IOC.ServiceLocator
{
    public class ComponentCache : System.Collections.Hashtable
    {

        #region constructor
        public ComponentCache()
        {
        }
        #endregion

        #region public properties
        public new Component this[string componentName]
        {
            get
            {
                return base[componentName] as Component;
            }
            set
            {
                base[componentName] = value;
            }
        }
        #endregion

        #region public methods
        public void AddComponent( string componentName, Interfaces.IComponentContext context, System.Type type )
        {
            Component comp = new Component( context, type );
            // Hashtable.Add throws ArgumentException for a name already present, after the new
            // Component and its instance have been built.
            base.Add( componentName, comp );

        }

        public bool ComponentExists( string componentName )
        {
            return this.ContainsKey( componentName );
        }

        public object GetInstance( string componentName )
        {
            // For an unknown name the indexer yields null, so this throws NullReferenceException;
            // Discover checks ComponentExists first.
            return this[componentName].Instance;
        }

        #endregion


       

    }
            
}
