// log4net reads its configuration from the add-in's configuration file before the first message.
[assembly: log4net.Config.XmlConfigurator()]
