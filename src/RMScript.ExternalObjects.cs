using System.Collections.Generic;
using System.Globalization;
using System.IO;

public partial class RMScript : RandomMap
{
    public class ExternalObjectSet
    {
        public Dictionary<string, ObjectDef> ObjectList = new Dictionary<string, ObjectDef>();
    }

    /// <summary>
    /// Places the objects listed in ExternalObjects.csv (name, unit type, owner, x and z as map
    /// fractions), each within nDistance meters of its location, and returns them by name.
    /// </summary>
    ExternalObjectSet PlaceExternalObjects(Class cls, float nDistance)
    {
        ExternalObjectSet objSet = new ExternalObjectSet();
        using StreamReader reader = new StreamReader(typeof(RMScript).Assembly.GetManifestResourceStream("ExternalObjects.csv"));
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            string[] fields = line.Split(',');
            ObjectDef obj = new ObjectDef(fields[0]);
            obj.AddItem(fields[1], 1, 0.0f);
            obj.SetMaxDistance(nDistance);
            obj.AddToClass(cls);
            obj.PlaceAtLoc(int.Parse(fields[2]), float.Parse(fields[3], CultureInfo.InvariantCulture), float.Parse(fields[4], CultureInfo.InvariantCulture), 1);
            objSet.ObjectList[fields[0]] = obj;
        }
        return objSet;
    }
}
