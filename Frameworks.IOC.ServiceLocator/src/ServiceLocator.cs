/*
 * Singleton that boots from a startup config file and then resolves named components and option
 * packages. The static constructor creates the one instance; GetInstance chooses the config file,
 * by default beside this library's assembly, and calls Init until Init completes. Init reads the
 * ServiceLocator.Startup package, loads an IInitialContext class from a configured assembly, loads
 * its context file and passes it a properties package. Discover and GetOptionPackage then ask that
 * context and cache each component instance and option package by name, so repeated calls return
 * the same object.
 */
using System;
using log4net;
using System.Reflection;
using System.IO;
using Frameworks.IOC.ServiceLocator.Interfaces;
using Frameworks.IOC.ServiceLocator.DefaultProvider;

namespace Frameworks.IOC.ServiceLocator
{
    public class ServiceLocator
    {

        #region constructor [Singleton]
        /// <summary>
        /// Private, so the static constructor's instance is the only one; the caches start empty
        /// and the config file stays null until GetInstance sets it.
        /// </summary>
        private ServiceLocator( )
        { 	
            _componentCache = new ComponentCache();
            _optionPackageCache = new OptionPackageCache();

            _properties = null;
            _configFile = null;
        }
        #endregion
        
        #region fields
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ServiceLocator));
        /// <summary>
        /// Created once by the static constructor, before any static member is used.
        /// </summary>
        private static ServiceLocator _serviceLocator;
        /// <summary>
        /// Set in Init; Discover, and GetOptionPackage on a cache miss, call it and throw
        /// NullReferenceException before Init has run.
        /// </summary>
        private IInitialContext _initialContext;
        /// <summary>
        /// Null until Init finishes; GetInstance tests it to decide whether to run Init.
        /// </summary>
        private Assembly _initialContextAssembly;
        private ComponentCache _componentCache;
        private OptionPackageCache _optionPackageCache;
        private string _configFile;
        private IOptions _properties;
        #endregion

        #region static initializer
        static ServiceLocator()
        {
            _serviceLocator = new ServiceLocator();
        }

        #endregion

        #region public methods

        public static ServiceLocator GetInstance( )
        {
            // Init runs only until it has once completed; after that, later calls,
            // including GetInstance with a new file, return the existing instance without
            // reinitialising.
            if( _serviceLocator._initialContextAssembly == null )
            {
                if( _serviceLocator._configFile == null )
                {
                    string codeBasePath = (Assembly.GetAssembly( _serviceLocator.GetType() ).Location );
                    // The whole path is lowercased before the file name is swapped, e.g.
                    // C:\App\Frameworks.IOC.ServiceLocator.dll becomes c:\app\ServiceLocator.xml.
                    _serviceLocator._configFile = codeBasePath.ToLower().Replace( "frameworks.ioc.servicelocator.dll", "ServiceLocator.xml" );
                }
            
                _serviceLocator.Init();
            }
            return _serviceLocator;
        }

        public static ServiceLocator GetInstance( string configFile )
        {
            // Replaces the path even after initialisation, which changes ConfigFile and the folder
            // Discover uses for bare assembly names.
            _serviceLocator._configFile = configFile;
            return GetInstance();
        }

        #endregion

        #region public properties
        public string ConfigFile
        {
            get
            {
                return _configFile;
            }
        }
        #endregion

        #region public methods
        public  void Init()
        {
            // A built-in InitialContext reads the startup file only for its Startup package, whose
            // AssemblyName, ClassName, ContextFile and PropertiesPackage entries name the real
            // context.
            InitialContext ctx = new InitialContext();
            ctx.Load( _configFile );

            IOptions options = ctx.GetOptionPackage( "ServiceLocator.Startup" );
            string assemblyFile = options["AssemblyName"];
            
            // A name with no separator of either kind is taken from the config file's folder, e.g.
            // Context.dll with C:\App\ServiceLocator.xml becomes C:\App\Context.dll; any other
            // path is used as given.
            if( assemblyFile.IndexOf( System.IO.Path.DirectorySeparatorChar) == -1 && assemblyFile.IndexOf( System.IO.Path.AltDirectorySeparatorChar ) == -1 )
            {
                assemblyFile = Path.GetDirectoryName( _configFile ) + @"\" + assemblyFile;
            }

            string className = options["ClassName"];
            string contextConfig = options["ContextFile"];

            if( contextConfig.IndexOf( System.IO.Path.DirectorySeparatorChar) == -1 && contextConfig.IndexOf( System.IO.Path.AltDirectorySeparatorChar ) == -1) 
            {
                contextConfig = Path.GetDirectoryName( _configFile ) + @"\" + contextConfig;
            }

            string packageName = options["PropertiesPackage"];

            if ( log.IsInfoEnabled )    log.Info( "AssemblyInfo:" + assemblyFile );
            if ( log.IsInfoEnabled )    log.Info( "ClassName:" + className );
            if ( log.IsInfoEnabled )    log.Info( "BootStrapInfo:" + contextConfig );

            // The field is set only once the context has loaded, so after a failure the next
            // GetInstance runs Init again.
            Assembly initialContextAssembly = Assembly.LoadFrom( assemblyFile );
            // With true, GetType throws TypeLoadException for an unknown class instead of
            // returning null.
            Type assemblyType = initialContextAssembly.GetType( className, true );

            // The class needs a public parameterless constructor and must implement
            // IInitialContext, or this throws.
            _initialContext = (IInitialContext)Activator.CreateInstance( assemblyType );

            _initialContext.Load( contextConfig );

            // Must follow Load, since a cache miss asks _initialContext for the package; the
            // package is also cached here.
            IOptions properties = GetOptionPackage( packageName );
        
            _initialContext.SetProperties( properties ); 
            _initialContextAssembly = initialContextAssembly;
        }

        public object Discover( string componentName )
        {
            if( log.IsDebugEnabled )     log.Debug( "Discovering Component:" + componentName );

            // Fetched before the cache check, though only a cache miss uses it.
            IComponentContext context = _initialContext.GetComponentContext( componentName );            

            object ret;

            // One shared instance per name: the first call loads the assembly and creates it,
            // later calls return the cached object.
            if( _componentCache.ComponentExists( componentName ) )
            {
                ret = _componentCache.GetInstance( componentName );
            }
            else
            {
                string assemblyFile = context.AssemblyFile;

                // Same rule as in Init: a bare file name is resolved against the config file's
                // folder.
                if( assemblyFile.IndexOf( System.IO.Path.DirectorySeparatorChar) == -1 && assemblyFile.IndexOf( System.IO.Path.AltDirectorySeparatorChar ) == -1 )
                {
                    assemblyFile = Path.GetDirectoryName( _configFile ) + @"\" + assemblyFile;
                }

                Assembly componentAssembly = Assembly.LoadFrom( assemblyFile );
                Type assemblyType = componentAssembly.GetType( context.ClassName, true );

                // Building the Component creates the instance and applies the context's options to
                // it.
                _componentCache.AddComponent( componentName, context, assemblyType );

                ret = _componentCache.GetInstance( componentName );

            }
            return ret;

        }

        public  IOptions GetOptionPackage( string packageName )
        {
            if( log.IsDebugEnabled )    log.Debug( "Discovering Package:" + packageName );
            
            IOptions options = null;

            // A null result is cached as well, so the context is asked at most once per package
            // name.
            if( _optionPackageCache.PackageExists( packageName ) )
            {
                options = _optionPackageCache[packageName];
            }
            else
            {
                options = _initialContext.GetOptionPackage(packageName );
                _optionPackageCache.AddOptionPackage( packageName, options );
            }
            return options;
        }
        #endregion
        
    }
}
