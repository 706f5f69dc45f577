/*
 * Builds a chart object from XML by reflection. The XML is first read into a plain DataSet to find
 * the ChartType table. It is then read again into an instance of the typed DataSet class named
 * there, and that instance is passed to the constructor of the chart class also named there. The
 * methods return null when the table is missing or empty, or when a named type can't be resolved
 * or has the wrong base.
 */
using System;
using System.Drawing.Design;
using System.IO;
using System.Data;


namespace Pelvafen.Drawings
{
public class ChartLib
{
	internal const string oldNameSpace = "PELVAFENLib.";
	internal const string newNameSpace = "Pelvafen.";

	public static IVectorImage GetChartFromDataSet(string fileName)
	{
		FileStream fs = File.OpenRead(fileName);
		Byte[] Bytes = new Byte[fs.Length];
		fs.Read(Bytes, 0, Bytes.Length);
		fs.Close();

		IVectorImage vi = GetChartFromDataSet(Bytes);

		return vi;
	}

	public static IVectorImage GetChartFromDataSet(byte[] bytes)
	{
		MemoryStream ms = new MemoryStream(bytes);
		DataSet ds = new DataSet();
		ds.ReadXml(ms);

		if (ds.Tables.Contains("ChartType") && ds.Tables["ChartType"].Rows.Count > 0)
		{
			// Only the first ChartType row is used, and its old prefix is rewritten, so
			// "PELVAFENLib.X" is looked up as "Pelvafen.X".
			string dsTypeName = ds.Tables["ChartType"].Rows[0]["DsType"].ToString().Replace(oldNameSpace, newNameSpace);
			Type t = Type.GetType(dsTypeName);
			if (t == null || !typeof(DataSet).IsAssignableFrom(t))
				return null;

			ds = (DataSet) t.InvokeMember(null, System.Reflection.BindingFlags.CreateInstance | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, null, new object[]{});
			// A new stream over the same bytes makes the typed DataSet read the XML from its
			// start.
			ms = new MemoryStream(bytes);
			ds.ReadXml(ms);

			string typeName = ds.Tables["ChartType"].Rows[0]["Type"].ToString().Replace(oldNameSpace, newNameSpace);

			Type type = Type.GetType(typeName);
			if (type == null || !typeof(IVectorImage).IsAssignableFrom(type))
				return null;
			return (IVectorImage) type.InvokeMember(null, System.Reflection.BindingFlags.Instance |	System.Reflection.BindingFlags.Public |	System.Reflection.BindingFlags.CreateInstance, null, null, new object[]{ds});
		}

		return null;
	}

}

}
