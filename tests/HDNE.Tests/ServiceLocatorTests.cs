/*
 * Checks the ServiceLocator against the shipped ServiceLocator.xml, and gives ProgramTests its way
 * to read the port. The assembly attribute below runs all tests one at a time, as they share the
 * one Server and panel.
 */
using System;
using System.IO;
using Frameworks.Exceptions;
using Frameworks.IOC.ServiceLocator;
using Lormedex.HDNE;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace HDNE.Tests
{
	/// <summary>
	/// The ServiceLocator on the settings the program ships.
	/// </summary>
	public class ServiceLocatorTests
	{
		public static ServiceLocator Locator()
		{
			// Every test passes the same path, and the same package object comes back each time.
			return ServiceLocator.GetInstance( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "ServiceLocator.xml" ) );
		}

		[Fact]
		public void StartupLoadsTheContextFileItNames()
		{
			Assert.True( int.Parse( Locator().GetOptionPackage( "HDNE.Server" )["Port"] ) > 0 );
			Assert.Same( Locator().GetOptionPackage( "HDNE.Server" ), Locator().GetOptionPackage( "HDNE.Server" ) );
		}

		[Fact]
		public void DiscoverCreatesTheComponentOnce()
		{
			// The Ref's AssemblyFile is a ${} property of the startup's properties package.
			object plugin = Locator().Discover( "HDNE.BDACapture" );

			Assert.IsAssignableFrom<IPlugin>( plugin );
			// A Singleton Ref yields one object, handed out again on every later Discover.
			Assert.Same( plugin, Locator().Discover( "HDNE.BDACapture" ) );
			// The message carries the exception's type name and angle brackets around the text.
			Assert.Equal( "Frameworks.Exceptions.GenericException: <Could not find Ref named:Nope>", Assert.Throws<GenericException>( () => Locator().Discover( "Nope" ) ).Message );
		}
	}
}
