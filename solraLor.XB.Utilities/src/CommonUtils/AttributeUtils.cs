/*
 * Reflection helpers around the TypeDescriptor metadata of a type's properties. Two methods change
 * editor behaviour at run time by writing private fields of the ReadOnlyAttribute or
 * BrowsableAttribute instance that TypeDescriptor returns for a property, so later readers of that
 * descriptor see the change. Two others read Category and Description text. GetPropertyName turns
 * a lambda into a property name by walking the expression tree with GetPropertyVlaue's dotted-path
 * reflection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace solraLor.XB.Utilities.CommonUtils
{
    public class AttributeUtils
    {
        /// <summary>
        /// 设置属性不可编辑
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        public static void SetPropertyReadOnly<T>(string propertyName, bool readOnly)
        {
            // The property must exist on T, or the indexer returns null and the next line throws;
            // it should declare [ReadOnly] itself, because an absent attribute makes the
            // collection return the type's default instance and the write lands on that.
            Type typeDesc = typeof(ReadOnlyAttribute);
            AttributeCollection attributes = TypeDescriptor.GetProperties(typeof(T))[propertyName].Attributes;
            // IgnoreCase lets the lookup match the private field whatever its casing.
            FieldInfo fieldToChange = typeDesc.GetField("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
            fieldToChange.SetValue(attributes[typeDesc], readOnly);
        }

        /// <summary>
        /// 设置属性可见性
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static void SetPropertyVisibility<T>(string propertyName, bool visible)
        {
            Type typeDesc = typeof(BrowsableAttribute);
            AttributeCollection attributes = TypeDescriptor.GetProperties(typeof(T))[propertyName].Attributes;
            // The same shared-instance effect applies to BrowsableAttribute through its private
            // "Browsable" field (under Mono, the Browsable property's backing field).
            FieldInfo fieldToChange = typeDesc.GetField("Browsable", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.IgnoreCase)
                ?? typeDesc.GetField("<Browsable>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
            // If neither field name exists, fieldToChange is null and this throws.
            fieldToChange.SetValue(attributes[typeDesc], visible);
        }

        public static string GetCategoryAttribute<T>(string propertyName)
        {
            var attributes = TypeDescriptor.GetProperties(typeof(T));
            PropertyDescriptor pd = attributes[propertyName];
            // An undeclared CategoryAttribute yields that attribute type's default instance, so
            // default text comes back rather than null; an unknown propertyName throws
            // NullReferenceException.
            CategoryAttribute attr = (CategoryAttribute)pd.Attributes[typeof(CategoryAttribute)];
            return attr.Category;
        }

        public static string GetDescriptionAttribute<T>(string propertyName)
        {
            var attributes = TypeDescriptor.GetProperties(typeof(T));
            PropertyDescriptor pd = attributes[propertyName];
            // The same default-instance fallback applies to an undeclared DescriptionAttribute.
            DescriptionAttribute attr = (DescriptionAttribute)pd.Attributes[typeof(DescriptionAttribute)];
            return attr.Description;
        }

        /// <summary>
        /// 从lamdba表达式中获取属性名称
        /// </summary>
        /// <typeparam name="T">获取类型</typeparam>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string GetPropertyName<T>(Expression<Func<T, object>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException();
            }

            string expr = "Body.Member.Name";
            // For x => x.Name on a reference-type property, the body is a MemberExpression, read
            // as Body.Member.Name.
            if (expression.Body.NodeType == ExpressionType.MemberAccess)
            {
                return GetPropertyVlaue(expr, expression) as string;
            }
            // A value-type property such as an int is boxed to object, which wraps the member
            // access in a Convert node, so one more Operand step is needed.
            if (expression.Body.NodeType == ExpressionType.Convert)
            {
                return GetPropertyVlaue("Body.Operand.Member.Name", expression) as string;
            }

            throw new Exception("表达式过于复杂无法解析！");
        }

        //根据属性字符串获取属性值类似“.”递归分解属性
        public static object GetPropertyVlaue(string fullPath, object obj)
        {
            // Each segment replaces obj with that property's value on obj's runtime type, whether
            // public, non-public, static or instance. An empty path returns obj itself, and a
            // missing property or a null midway throws.
            var pathPoints = fullPath.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            pathPoints.ForEach(point 
                =>
            {
                obj = obj.GetType().GetProperty(point, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(obj, null);
            }
            );
            return obj;
        }
    }
}
