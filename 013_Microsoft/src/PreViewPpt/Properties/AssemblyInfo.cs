// InfoLog writes through log4net; this reads the log4net section of PreViewPpt.exe.config so
// the log goes somewhere.
[assembly: log4net.Config.XmlConfigurator]
