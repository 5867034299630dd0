using System.Windows;

// The default styles of CustomizedTabControl and CloseableTabItem are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
