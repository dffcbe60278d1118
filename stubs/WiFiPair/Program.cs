// Stand-in for WiFiPair.exe, the pairing tool that WiFiOTA's Pair button starts: it only shows the
// command line that it was started with.
using System;
using System.Windows.Forms;

static class Program
{
    static void Main()
    {
        MessageBox.Show(Environment.CommandLine, "WiFiPair");
    }
}
