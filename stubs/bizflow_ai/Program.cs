// Stand-in for the BizFlowAI application that the installer unpacks and starts; the real one
// can't be had here. It only says that it started and the folder it runs from.
class Program
{
    static void Main()
    {
        System.Console.WriteLine("bizflow_ai started from " + System.AppDomain.CurrentDomain.BaseDirectory);
    }
}
