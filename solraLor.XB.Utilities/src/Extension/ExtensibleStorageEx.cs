/*
 * Stores objects on Revit elements through extensible storage, serialized to JSON in one string
 * field per schema GUID. SetData looks up or builds the schema, writes a fresh entity and reports
 * any failure as false, while GetData reads the string back and yields null on any failure. The
 * Document overloads route through the project information element. DeleteData and CopyData remove
 * or duplicate whole entities by schema.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using solraLor.XB.Utilities.Json;

namespace solraLor.XB.Utilities.Extension
{
    public static class ExtensibleStorageEx
    {
        /// <summary>
        /// 存储节点数据扩展
        /// </summary>
        public static bool SetData<T>(this Autodesk.Revit.DB.Element element, string guid, string name, T data)
        {
            try
            {
                // The schema is built on the first call for a GUID and reused afterwards, so the same
                // GUID must always be paired with the same field name and schema name.
                Schema schema = Schema.Lookup(new Guid(guid));
                // Lookup returns null until a schema with this GUID exists, so only the first call
                // builds it, with public read and write access and a single string field.
                if (schema == null)
                {
                    SchemaBuilder builder = new SchemaBuilder(new Guid(guid));
                    builder.SetReadAccessLevel(AccessLevel.Public);
                    builder.SetWriteAccessLevel(AccessLevel.Public);
                    builder.SetSchemaName("solraLor");

                    builder.AddSimpleField(name, typeof(string));

                    schema = builder.Finish();
                }

                // A new entity replaces any entity of this schema already on the element, so only
                // the latest object is kept per GUID.
                Entity entity = new Entity(schema);

                Field fdname = schema.GetField(name);
                string strData = JsonUtils.ObjectToJson(data);
                entity.Set(fdname, strData);

                element.SetEntity(entity);
                return true;
            }
            catch (Exception)
            {
                // Any exception, such as a malformed GUID string or a write outside an open
                // transaction, ends here as false.
                return false;
            }
        }

        /// <summary>
        /// 读取节点数据扩展
        /// </summary>
        public static T GetData<T>(this Autodesk.Revit.DB.Element element, string guid, string name) where T: class
        {
            // Starts as null, and any exception from the lookup, read or conversion is swallowed,
            // so callers get null instead of an error.
            T value = null;
            try
            {
                Schema schema = Schema.Lookup(new Guid(guid));
                string strData = element.GetEntity(schema).Get<string>(schema.GetField(name));
                value = (T)JsonUtils.JsonToObject<T>(strData);
            }
            catch (Exception)
            {
            }
            return value;
        }

        /// <summary>
        /// 存储项目数据扩展（存于项目信息）
        /// </summary>
        public static bool SetData<T>(this Autodesk.Revit.DB.Document document, string guid, string name, T data)
        {
            // Project-wide data lives on the ProjectInformation element, so it shares storage with
            // element-level calls made on that element.
            return document.ProjectInformation.SetData(guid, name, data);
        }

        /// <summary>
        /// 读取项目数据扩展（存于项目信息）
        /// </summary>
        public static T GetData<T>(this Autodesk.Revit.DB.Document document, string guid, string name) where T : class
        {
            return document.ProjectInformation.GetData<T>(guid, name);
        }

        /// <summary>
        /// 删除节点数据扩展
        /// </summary>
        public static bool DeleteData(this Autodesk.Revit.DB.Element element, string guid)
        {
            try
            {
                Autodesk.Revit.DB.ExtensibleStorage.Schema schema = Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(new Guid(guid));
                element.DeleteEntity(schema);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool CopyData(this Autodesk.Revit.DB.Element element, Autodesk.Revit.DB.Element elementToCopy)
        {
            try
            {
                // Each schema GUID on the source is looked up and its entity set on the target,
                // replacing the target's entity for that schema; the first failure stops the loop
                // with false and leaves earlier copies in place.
                var allguid = elementToCopy.GetEntitySchemaGuids();

                foreach(Guid g in allguid)
                {
                    var schema = Schema.Lookup(g);
                    element.SetEntity(elementToCopy.GetEntity(schema));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
