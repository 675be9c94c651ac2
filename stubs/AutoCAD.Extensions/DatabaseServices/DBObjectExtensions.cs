// Stand-in for AutoCAD.Extensions.DatabaseServices' object extensions: values read by a member expression
// ("Length", "MassProperties.Volume", "GetPointCodes()"), XData values by application and key, and the
// managed type behind an object id.
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class DBObjectExtensions
    {
        /// <summary>Follows the dotted expression of properties, fields and parameterless method calls and converts the result to T.</summary>
        public static T GetValue<T>(this DBObject obj, string expression, Transaction ta)
        {
            object value = obj;
            foreach (var part in expression.Split('.'))
            {
                var type = value.GetType();
                if (part.EndsWith("()"))
                    value = (type.GetMethod(part[..^2], Type.EmptyTypes) ?? throw new MissingMethodException(type.FullName, part)).Invoke(value, null);
                else if (type.GetProperty(part) is { } property)
                    value = property.GetValue(value);
                else
                    value = (type.GetField(part) ?? throw new MissingMemberException(type.FullName, part)).GetValue(value);
                if (value == null) return default;
            }
            if (value is T t) return t;
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>Opens the object for read in a transaction of its own and reads the expression.</summary>
        public static T GetValue<T>(this ObjectId id, string expression) =>
            TransactionHelper.InTransaction(id.Database, ta => ta.GetObject(id, OpenMode.ForRead).GetValue<T>(expression, ta));

        /// <summary>The managed type of the object behind the id.</summary>
        public static Type GetUnderlyingType(this ObjectId id) =>
            id.IsNull ? null : TransactionHelper.InTransaction(id.Database, ta => ta.GetObject(id, OpenMode.ForRead).GetType());

        /// <summary>
        /// The value that follows the key in the object's XData of the application (a string entry equal to
        /// the key, then the value); the default where the application, or the key in it, is missing.
        /// </summary>
        public static T GetXData<T>(this ObjectId id, string application, string key)
        {
            if (id.IsNull) return default;
            var values = TransactionHelper.InTransaction(id.Database, ta => ta.GetObject(id, OpenMode.ForRead).GetXDataForApplication(application)?.AsArray());
            if (values == null) return default;
            for (int i = 1; i + 1 < values.Length; i++)
                if (values[i].Value is string s && s == key)
                    return values[i + 1].Value is T t ? t : (T)Convert.ChangeType(values[i + 1].Value, typeof(T), CultureInfo.InvariantCulture);
            return default;
        }
    }
}
