// log4net reads its settings from the <log4net> section of HDNE.exe.config
[assembly: log4net.Config.XmlConfigurator( Watch = false )]
