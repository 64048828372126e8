namespace HPReadHWDataDriverInstaller {
    public partial class App : System.Windows.Application {
    }
}
