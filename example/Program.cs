// Does the editor's part for one frame: dotnet run --project example -- CURVE [name=value ...]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using IxberelCommonTools;
using UnityEngine;

class Program
{
	static void Main (string[] args)
	{
		var gameObject = new GameObject("Curve");
		var measure = gameObject.AddComponent<TangentMeasure>();
		var spline = gameObject.GetComponent<Spline>();
		spline.points = File.ReadAllLines(args[0]).Where(line => line.Trim() != "").Select(ReadPoint).ToArray();

		// Set each name=value on the field of that name, as the inspector would
		foreach (string arg in args.Skip(1))
		{
			string[] pair = arg.Split('=', 2);
			object target = measure;
			var field = typeof(TangentMeasure).GetField(pair[0]);
			if (field == null)
			{
				target = spline;
				field = typeof(Spline).GetField(pair[0]) ?? throw new ArgumentException("no field " + pair[0]);
			}
			field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, pair[1])
				: Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
		}

		foreach (string message in new[] { "OnValidate", "Update", "OnGUI", "OnDrawGizmos" })
			gameObject.SendMessage(message);
	}

	//! position x y z, inTangent x y z, outTangent x y z
	static Spline.Point ReadPoint (string line)
	{
		float[] n = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
		return new Spline.Point { position = new Vector3(n[0], n[1], n[2]), inTangent = new Vector3(n[3], n[4], n[5]), outTangent = new Vector3(n[6], n[7], n[8]) };
	}
}
