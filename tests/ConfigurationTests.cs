/*
 * Checks the CFG reader and writer: text is parsed into a Document tree of types, instances and
 * attributes, written back through DocumentSerializer and Cfg10Writer, and parsed again for
 * comparison. Equality depends on node order and values. Replacing a node through an indexer
 * changes what name lookup finds. Malformed input and writer calls made out of order each raise a
 * specific exception.
 */
using System;
using System.IO;
using System.Text;
using DRAVEVIO.Robotics.Controllers.Configuration;
using Xunit;

namespace DRAVEVIO.Tests
{
  public class ConfigurationTests
  {
    /// <summary>
    /// The header holds domain, version and the two controller version parts, split by colons. A
    /// trailing backslash continues M1 onto the next line. "ARM = ARM_DATA" gives a type with an
    /// alias, and -no_brake is an attribute with no value.
    /// </summary>
    const string Cfg =
      "MOC:CFG_1.0:5:0::\n" +
      "#\n# Unit properties\n" +
      "MOTOR_TYPE:\n\n" +
      "      -name \"M1\" -pole_pairs 2 \\\n      -pos 1:2:3\n\n" +
      "      -name \"M2\" -no_brake\n\n" +
      "ARM = ARM_DATA:\n\n" +
      "      -name \"rob1_1\" -lower -2.9\n";

    /// <summary>
    /// The text goes through a UTF-8 MemoryStream, and the Parser is disposed once Parse returns.
    /// </summary>
    static Document Parse(string text)
    {
      using (Parser parser = new Parser(new MemoryStream(Encoding.UTF8.GetBytes(text))))
        return parser.Parse();
    }

    static string Write(Document doc)
    {
      MemoryStream stream = new MemoryStream();
      Cfg10Writer writer = new Cfg10Writer(stream);
      new DocumentSerializer(doc).Serialize(writer);
      // Flush comes before ToArray so that anything the writer still holds is in the stream.
      writer.Flush();
      return Encoding.UTF8.GetString(stream.ToArray());
    }

    [Fact]
    public void ParseReadsHeaderPropertiesTypesInstancesAndAttributes()
    {
      Document doc = Parse(Cfg);
      Assert.Equal("MOC", doc.Domain);
      Assert.Equal("CFG_1.0", doc.Version);
      Assert.Equal("5", doc.ControllerVersionHigh);
      Assert.Equal("0", doc.ControllerVersionLow);
      // Each "#" line keeps the text after its "#" and ends in CRLF, so "#" and "# Unit
      // properties" give "\r\n Unit properties\r\n".
      Assert.Equal("\r\n Unit properties\r\n", doc.UnitProperties);
      Assert.Equal(2, doc.Count);
      Assert.Equal("MOTOR_TYPE", doc[0].Text);
      Assert.Equal("", doc[0].Alias);
      Assert.Equal("ARM", doc[1].Text);
      Assert.Equal("ARM_DATA", doc[1].Alias);
      Assert.Equal(2, doc[0].Count);
      InstanceNode m1 = doc[0][0];
      // The continued line joins M1's attributes, so name, pole_pairs and pos make three, with pos
      // at index 2.
      Assert.Equal(3, m1.Count);
      Assert.Equal("pos", m1[2].Text);
      Assert.Equal("1:2:3", m1[2].Value);
      Assert.Equal("no_brake", doc[0][1][1].Text);
      Assert.Equal("", doc[0][1][1].Value);
      Assert.Equal("-2.9", doc[1][0][1].Value);
    }

    [Fact]
    public void WrittenDocumentParsesBackEqual()
    {
      Document doc = Parse(Cfg);
      Assert.True(Parse(Write(doc)).Equals(doc));

      Document other = Parse(Cfg);
      other[0][0][1].Value = "4";
      Assert.False(other.Equals(doc));

      Document swapped = Parse(Cfg);
      TypeNode first = swapped[0];
      // Removing the first type and adding it back puts it last, so equality fails on order alone.
      swapped.RemoveAt(0);
      swapped.Add(first);
      Assert.False(swapped.Equals(doc));
    }

    [Fact]
    public void ReplacedNodeIsFoundByName()
    {
      Document doc = Parse(Cfg);
      TypeNode motor = new TypeNode("MOTOR");
      // Lookup by name finds the node set through the indexer, and the old name no longer
      // resolves.
      doc[0] = motor;
      Assert.Same(motor, doc["MOTOR"]);
      Assert.Null(doc["MOTOR_TYPE"]);
      InstanceNode m3 = new InstanceNode("M3");
      doc[1][0] = m3;
      Assert.Same(m3, doc[1]["M3"]);
    }

    [Fact]
    public void HeaderWithoutControllerVersionRoundTrips()
    {
      Document doc = Parse("EIO:CFG_1.0::\nEIO_SIGNAL:\n      -Name \"di1\"\n");
      Assert.Equal("", doc.ControllerVersionHigh);
      // An empty controller version is written back as an empty header field, keeping "::" in
      // place.
      Assert.StartsWith("EIO:CFG_1.0::", Write(doc));
    }

    [Fact]
    public void ErrorsAreReported()
    {
      // These fail: two values after one attribute, and a dash with no name after it.
      Assert.Throws<FormatException>(() => Parse("MOC:CFG_1.0::\nTYPE:\n      -a 1 2\n"));
      Assert.Throws<FormatException>(() => Parse("MOC:CFG_1.0::\nTYPE:\n      - \n"));
      Assert.Throws<FileNotFoundException>(() => new Parser(Path.Combine(Path.GetTempPath(), "missing-file.cfg")));

      Cfg10Writer writer = new Cfg10Writer(new MemoryStream());
      // The writer checks call order. An instance can't start before a type, a header can't be
      // written twice, and an attribute can't follow a type start without an instance. A null low
      // version alongside a high one is rejected.
      Assert.Throws<InvalidOperationException>(() => writer.WriteStartInstance());
      Assert.Throws<ArgumentException>(() => writer.WriteHeader("MOC", "CFG_1.0", "5", null));
      writer = new Cfg10Writer(new MemoryStream());
      writer.WriteHeader("MOC", "CFG_1.0");
      Assert.Throws<InvalidOperationException>(() => writer.WriteHeader("MOC", "CFG_1.0"));
      writer.WriteStartType("T");
      Assert.Throws<InvalidOperationException>(() => writer.WriteAttribute("a"));
    }
  }
}
