/*
 * Hashtable mapping package names to IOptions, which ServiceLocator fills after the first lookup
 * of each package; the indexer returns null for missing names.
 */
namespace Frameworks.IOC.ServiceLocator
{
    public class OptionPackageCache : System.Collections.Hashtable
	{
        #region constructor
        public OptionPackageCache()
		{
		}
        #endregion

        #region public properties
        public new Interfaces.IOptions this[string packageName]
        {
            get
            {
                return base[packageName] as Interfaces.IOptions;
            }
            set
            {
                base[packageName] = value;
            }
        }
        #endregion

        #region public methods
        public void AddOptionPackage( string  packageName, Interfaces.IOptions optionPackage )
        {
            // Throws ArgumentException on a duplicate name; a null package is stored, and
            // PackageExists then reports true for it.
            base.Add( packageName, optionPackage );
        }
        public bool PackageExists( string packageName )
        {
            return this.ContainsKey( packageName );
        }
        #endregion

        
    }
}
