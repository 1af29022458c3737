/*
 * Wraps one component: constructing it creates an instance of the given type, casts it to
 * IComponentType and passes it the context's options, after which the context, instance and type
 * are read-only.
 */
using System;


namespace Frameworks.IOC.ServiceLocator
{
    public class Component
    {
        #region fields
        private Interfaces.IComponentContext _context;
        private object _instance;
        private System.Type _type;
        #endregion

        #region constructor
        public Component( Interfaces.IComponentContext context, System.Type type )
        {
            _context = context;
            _type = type; 

            // Needs a public parameterless constructor, and the next line throws
            // InvalidCastException if the type does not implement IComponentType.
            _instance = Activator.CreateInstance( _type );
            ((Interfaces.IComponentType)_instance).SetOptions( context.ContextOptions );

        }
        #endregion

        #region public properties
        public Interfaces.IComponentContext Context
        {
            get
            {
                return _context;
            }
        }

        public object Instance
        {
            get
            {
                return _instance;
            }
        }

        public System.Type Type
        {
            get
            {
                return _type;
            }
        }

        #endregion
    }
}
