/*
 * In-memory typed key/value store whose persistence is supplied by subclasses. The constructor
 * loads StorageVar records through GetStorageVarsFromDisk and parses each one into a typed object
 * by its tag. Save, Remove and Clear change the in-memory list and then pass the full converted
 * set to SaveToDisk. Keys compare case-insensitively. Values are written as a type tag plus
 * invariant-culture text and read back only for the tags ConvertToVar knows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;

namespace GlobalEngine.VarStorageUtils
{
    public abstract class VarStorage : ConstGetter
    {
        public event EventHandler<VarSavedEventArgs> VarSaved;
        protected string StoragePath { get; private set; }

        private List<Var> Vars { get; set; }

        protected VarStorage(string storagePath)
        {
            StoragePath = storagePath;
            // StoragePath is assigned first because subclass loaders read it. This call runs
            // before the subclass constructor body does.
            Vars = GetVarsFromDisk();
        }

        public void Save(string key, object value)
        {
            // Removing first keeps one entry per key; for example, saving "NAME" replaces an
            // existing "Name".
            RemoveFromVars(key);
            Vars.Add(new Var(key, value));
            // The whole list is rewritten on every save, and VarSaved is raised only after the
            // write.
            SaveToDisk(GetStorageVars());

            var handler = VarSaved;
            if (handler != null) handler(this, new VarSavedEventArgs(key));
        }

        public override T Get<T>(string key)
        {
            // Finds the first key match, ignoring case; a missing key throws.
            var var = Vars.Where(i => string.Equals(i.Key, key, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (var == null) throw new Exception("Invalid Key");

            // This is an unboxing cast, so T must match the stored type exactly; a stored int read
            // as float throws InvalidCastException.
            return (T)var.Value;
        }

        public override bool Exists(string key)
        {
            return Vars.Where(i => string.Equals(i.Key, key, StringComparison.OrdinalIgnoreCase)).Any();
        }


        public void Remove(string key)
        {
            RemoveFromVars(key);
            SaveToDisk(GetStorageVars());
        }

        public void Clear()
        {
            // A snapshot is used because RemoveFromVars changes Vars; the list is written once at
            // the end rather than once per key.
            var tmp = new List<Var>(Vars);
            foreach (var t in tmp)
            {
                RemoveFromVars(t.Key);
            }
            SaveToDisk(GetStorageVars());
        }

        private List<Var> GetVarsFromDisk()
        {
            var storageConsts = GetStorageVarsFromDisk();
            // Each record is parsed by its type tag, so an unknown tag or malformed text makes the
            // constructor throw.
            return storageConsts.Select(storageConst => new Var(storageConst.Key, ConvertToVar(storageConst.Value, storageConst.Type))).ToList();
        }

        private void RemoveFromVars(string key)
        {
            // ToList materializes the matches before removing them, avoiding changes to Vars
            // during enumeration.
            var removeList = Vars.Where(i => string.Equals(i.Key, key, StringComparison.OrdinalIgnoreCase)).ToList();
            if (removeList.Count == 0) return;

            foreach (var v in removeList)
                Vars.Remove(v);
        }

        protected abstract List<StorageVar> GetStorageVarsFromDisk();

        private List<StorageVar> GetStorageVars()
        {
            var storageConsts = new List<StorageVar>();
            foreach (var var in Vars)
            {
                string value, type;
                ConvertToStorageVar(var.Value, out value, out type);
                storageConsts.Add(new StorageVar(var.Key, type, value));
            }
            return storageConsts;
        }

        /// <summary>
        /// Examples: Vector2(1.5, 2) becomes "1.5 2"; a TimeSpan is stored as total milliseconds;
        /// DayOfWeek as its number; Color as "R G B A". Any other type throws.
        /// </summary>
        private void ConvertToStorageVar(object varValue, out string value, out string type)
        {
            if (varValue is int)
            {
                value = ((int)varValue).ToString(CultureInfo.InvariantCulture);
                type = "int";
                return;
            }
            if (varValue is float)
            {
                value = ((float)varValue).ToString(CultureInfo.InvariantCulture);
                type = "float";
                return;
            }
            if (varValue is double)
            {
                value = ((double)varValue).ToString(CultureInfo.InvariantCulture);
                type = "double";
                return;
            }
            if (varValue is string)
            {
                value = ((string)varValue);
                type = "string";
                return;
            }
            if (varValue is Vector2)
            {
                var vec = (Vector2)varValue;
                value = vec.X.ToString(CultureInfo.InvariantCulture) + " " + vec.Y.ToString(CultureInfo.InvariantCulture);
                type = "Vector2";
                return;
            }
            if (varValue is TimeSpan)
            {
                value = ((TimeSpan)varValue).TotalMilliseconds.ToString(CultureInfo.InvariantCulture);
                type = "TimeSpan";
                return;
            }
            if (varValue is DayOfWeek)
            {
                value = ((int)((DayOfWeek)varValue)).ToString(CultureInfo.InvariantCulture);
                type = "DayOfWeek";
                return;
            }
            if (varValue is Color)
            {
                var c = (Color)varValue;
                value = string.Format("{0} {1} {2} {3}", c.R.ToString(CultureInfo.InvariantCulture), c.G.ToString(CultureInfo.InvariantCulture), c.B.ToString(CultureInfo.InvariantCulture), c.A.ToString(CultureInfo.InvariantCulture));
                type = "Color";
                return;
            }
            if (varValue is bool)
            {
                // bool and Guid use plain ToString, so a bool is stored as "True" or "False",
                // which bool.Parse reads back.
                value = varValue.ToString();
                type = "bool";
                return;
            }
            if (varValue is Guid)
            {
                value = varValue.ToString();
                type = "Guid";
                return;
            }
            throw new Exception("Unsupported Type");
        }

        /// <summary>
        /// Inverse of ConvertToStorageVar, keyed on the stored tag.
        /// </summary>
        private object ConvertToVar(string value, string type)
        {
            switch (type)
            {
                case "int":
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case "float":
                    return float.Parse(value, CultureInfo.InvariantCulture);
                case "double":
                    return double.Parse(value, CultureInfo.InvariantCulture);
                case "string":
                    return value;
                case "Vector2":
                    var val = value.Split(' ');
                    // The first two space-separated parts are the components.
                    return new Vector2(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture));
                case "TimeSpan":
                    return TimeSpan.FromMilliseconds(double.Parse(value, CultureInfo.InvariantCulture));
                case "DayOfWeek":
                    return (DayOfWeek)int.Parse(value, CultureInfo.InvariantCulture);
                case "Color":
                    var col = value.Split(' ');
                    // Any part count other than four falls back to the three-component constructor
                    // and ignores extra parts.
                    if (col.Length != 4) return new Color(int.Parse(col[0], CultureInfo.InvariantCulture), int.Parse(col[1], CultureInfo.InvariantCulture), int.Parse(col[2], CultureInfo.InvariantCulture));
                    return new Color(int.Parse(col[0], CultureInfo.InvariantCulture), int.Parse(col[1], CultureInfo.InvariantCulture), int.Parse(col[2], CultureInfo.InvariantCulture), int.Parse(col[3], CultureInfo.InvariantCulture));
                case "bool":
                    return bool.Parse(value);
                case "Guid":
                    return new Guid(value);
            }
            // An unknown type tag throws.
            throw new Exception();
        }

        protected abstract void SaveToDisk(List<StorageVar> storageVars);
    }
}
