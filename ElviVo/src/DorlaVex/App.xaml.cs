namespace DorlaVex {
    public partial class App : System.Windows.Application {
    }
}
