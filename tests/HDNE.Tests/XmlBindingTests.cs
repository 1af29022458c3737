/*
 * Runs XmlBinding on a small context file so each inheritance rule can be traced by hand. Binding
 * writes the context to a fresh temp file and sets the Props package as properties, so ${dir}
 * becomes /data; Package fills an empty Options through BindOptionsPackage.
 */
using System.IO;
using Frameworks.Exceptions;
using Frameworks.IOC.ServiceLocator.DefaultProvider;
using Frameworks.IOC.ServiceLocator.Interfaces;
using Xunit;

namespace HDNE.Tests
{
	/// <summary>
	/// The binding rules that InitialContext hands on, on a small context file of their own.
	/// </summary>
	public class XmlBindingTests
	{
		private const string Context = @"<ServiceLocator>
  <OptionPackages>
    <OptionPackage Name='Props'><Option Name='dir' Value='/data' /></OptionPackage>
    <OptionPackage Name='Base'><Option Name='a' Value='1' /><Option Name='b'>two</Option></OptionPackage>
    <OptionPackage Name='Main'>
      <Option Name='c' Value='${dir}/c' />
      <Option Type='include' Package='Base' />
      <Option Name='a' Type='override' Value='9' />
    </OptionPackage>
    <OptionPackage Name='Dup'><Option Type='include' Package='Base' /><Option Name='a' Value='2' /></OptionPackage>
  </OptionPackages>
  <BaseRef Name='Common' ClassName='Base.Class' AssemblyFile='base.dll' Type='Factory'><Option Name='x' Value='1' /></BaseRef>
  <Ref Name='Comp' BaseRef='Common' AssemblyFile='${dir}/comp.dll' Type='Singleton'>
    <Option Name='x' Type='override' Value='2' /><Option Name='y' Value='3' />
  </Ref>
</ServiceLocator>";

		private static XmlBinding Binding()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText( file, Context );
			XmlBinding binding = new XmlBinding( file );
			// Properties must be set before binding, or ${} values have nothing to draw from.
			binding.SetProperties( Package( binding, "Props" ) );
			return binding;
		}

		private static IOptions Package( XmlBinding binding, string name )
		{
			Options options = new Options();
			options.Name = name;
			binding.BindOptionsPackage( options );
			return options;
		}

		[Fact]
		public void PackagesIncludeOverrideAndSubstituteProperties()
		{
			XmlBinding binding = Binding();
			IOptions main = Package( binding, "Main" );

			Assert.Equal( "/data/c", main["c"] );
			// Main is bound top-down: c gives /data/c, the include brings a = 1 and b = two from
			// the element text, and the override turns a into 9.
			Assert.Equal( "9", main["a"] );
			Assert.Equal( "two", main["b"] );
			Assert.Contains( "Options Key does not exist: z", Assert.Throws<GenericException>( () => main["z"] ).Message );
			// Dup includes a, then adds a again without override, which fails.
			Assert.Contains( "Option already exists.", Assert.Throws<GenericException>( () => Package( binding, "Dup" ) ).Message );
		}

		[Fact]
		public void RefInheritsFromItsBaseRefAndOverridesIt()
		{
			XmlBinding binding = Binding();
			ComponentContext context = new ComponentContext();
			context.Init( "Comp" );
			binding.BindComponentContext( context );

			// ClassName comes from the BaseRef, while the Ref's own AssemblyFile, after ${dir} is
			// resolved, and its Type, Singleton in place of Factory, win.
			Assert.Equal( "Base.Class", context.ClassName );
			Assert.Equal( "/data/comp.dll", context.AssemblyFile );
			Assert.Equal( ComponentType.Singleton, context.Type );
			// The inherited x = 1 is overridden to 2, and y is added beside it.
			Assert.Equal( "2", context.ContextOptions["x"] );
			Assert.Equal( "3", context.ContextOptions["y"] );

			ComponentContext unknown = new ComponentContext();
			unknown.Init( "Nope" );
			Assert.Contains( "Could not find Ref named:Nope", Assert.Throws<GenericException>( () => binding.BindComponentContext( unknown ) ).Message );
		}
	}
}
