using System;
using DRAVEVIO.Robotics.Controllers.Configuration;

namespace ConfigurationExample
{
  /// <summary>
  /// Reads a .cfg file and writes the parsed document back to standard output.
  /// </summary>
  public class Program
  {
    public static int Main(string[] args)
    {
      if (args.Length != 1)
      {
        Console.Error.WriteLine("usage: ConfigurationExample.exe FILE.cfg");
        return 1;
      }
      Document doc;
      using (Parser parser = new Parser(args[0]))
        doc = parser.Parse();
      using (Cfg10Writer writer = new Cfg10Writer(Console.OpenStandardOutput()))
      {
        new DocumentSerializer(doc).Serialize(writer);
        writer.Flush();
      }
      return 0;
    }
  }
}
