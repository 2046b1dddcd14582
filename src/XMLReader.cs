using UnityEngine;
using System.Globalization;
using System.Xml;

/// <summary>
/// Reads recorded transform motion from a text asset: each element with a localPosition attribute
/// is one frame, its localAngle (euler degrees) beside it, vectors written as "x y z" or "x,y,z".
/// </summary>
public class XMLReader
{
	public class TransformData
	{
		public Vector3 localPosition;
		public Vector3 localAngle;
	}

	public TransformData[] animations = new TransformData[0];

	public void ReadAnimationDataForTransformAsText(TextAsset file)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(file.text);
		XmlNodeList nodes = doc.SelectNodes("//*[@localPosition]");
		animations = new TransformData[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
		{
			animations[i] = new TransformData();
			animations[i].localPosition = ReadVector(nodes[i].Attributes["localPosition"]);
			animations[i].localAngle = ReadVector(nodes[i].Attributes["localAngle"]);
		}
	}

	static Vector3 ReadVector(XmlAttribute att)
	{
		if (att == null) return Vector3.zero;
		string[] p = att.Value.Split(new char[] { ' ', ',', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
		Vector3 v = Vector3.zero;
		for (int i = 0; i < p.Length && i < 3; i++) v[i] = float.Parse(p[i], CultureInfo.InvariantCulture);
		return v;
	}
}
