using System.Windows;

// The templates of DuskImageControl and TitleContentPresenter are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
