/*
 * Lets the user pick a straight wall, takes the midpoint of its location line and stores it as an
 * XYZ field in extensible storage on that wall, then reads it back and shows it in a dialog.
 * Invoke calls only StoreDataInWall, which manages its own transaction. The other helpers build a
 * red-fill wall view filter, create revolve and blend forms in a family document, place an
 * anchor-plate family instance, lay out parallel bar lines across a floor's bottom face and turn
 * them into Rebar elements. Apart from CreateViewFilter, none of these helpers starts a
 * transaction, so the caller must already have one open. CreateRebars hosts its bars on
 * _hostElement, so that field has to be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.FamilyUtils;

namespace solraLor.XB.App.Test
{
    [Transaction(TransactionMode.Manual)]
    public class TestCommand : BaseCommand
    {
        /// <summary>
        /// Host passed to Rebar.CreateFromCurvesAndShape in CreateRebars.
        /// </summary>
        private Element _hostElement;

        /// <summary>
        /// Enables the ribbon item only when its tag holds a UIApplication with an open document.
        /// Any other tag leaves it enabled.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (parameter.Tag is UIApplication application)
            {
                return application.ActiveUIDocument != null;
            }
            return true;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // PickObject throws OperationCanceledException if the user cancels the pick.
            var reference = ActiveUIDocument.Selection.PickObject(ObjectType.Element, "ddddaa");
            Wall wall = ActiveDocument.GetElement(reference) as Wall;
            if (wall == null)
            {
                return Result.Failed;
            }
            // Curved walls have an Arc location rather than a Line, so they also end in
            // Result.Failed here.
            LocationCurve LC = wall.Location as LocationCurve;
            Line l = LC?.Curve as Line;
            if (l == null)
            {
                return Result.Failed;
            }
            var point = l.CenterPoint();
            StoreDataInWall(wall, point);

            return Result.Succeeded;
        }
        /// <summary>
        /// 创建并存储扩展数据
        /// </summary>
        private void StoreDataInWall(Wall wall, XYZ dataToStore)
        {
            // start a transaction to modify the Revit database
            using (Transaction t = new Transaction(wall.Document, "tCreateAndStore"))
            {
                // The schema may be registered and the entity written only inside an open
                // transaction.
                t.Start();
                // schema
                Schema schema = Schema.Lookup(new Guid("720080CB-DA99-40DC-9415-E53F280AA1F0"));
                // Lookup returns null the first time this GUID is used in the session, so the
                // schema is built once and reused after that.
                if (schema == null)
                {
                SchemaBuilder builder = new SchemaBuilder(new Guid("720080CB-DA99-40DC-9415-E53F280AA1F0"));
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Vendor);
                builder.SetVendorId("ADSK");
                builder.SetSchemaName("WireSpliceLocation");
                FieldBuilder fieldBuilder = builder.AddSimpleField("WireSpliceLocation", typeof(XYZ));
                // An XYZ field needs a unit type before it can be written with a display unit.
                fieldBuilder.SetUnitType(UnitType.UT_Length);
                fieldBuilder.SetDocumentation("A stored location value representing a wiring splice in a wall.");
                schema = builder.Finish();
                }

                // Create Enitity (object) of that schema type
                Entity ent = new Entity(schema);

                // Get the field from that schema
                Field fieldWireSplice = schema.GetField("WireSpliceLocation");

                // Set the value of the entity object's field
                ent.Set<XYZ>(fieldWireSplice, dataToStore, DisplayUnitType.DUT_METERS);
                // Now just need to add the filled out Entity to an element.
                wall.SetEntity(ent);

                // Now to check the values.
                Entity retEnt = wall.GetEntity(schema);
                // Reading back with the same display unit as the Set call gives the dialog the
                // same numbers that were passed in.
                XYZ retLocation = retEnt.Get<XYZ>(schema.GetField("WireSpliceLocation"), DisplayUnitType.DUT_METERS);
                TaskDialog.Show("宏远", retLocation.ToString());
                // End transactions, as develper finished with them
                t.Commit();
            }
        }

        /// <summary>
        /// 视图过滤器
        /// </summary>
        public static void CreateViewFilter(Document doc, View view)
        {
            // The filter applies only to the walls category.
            List<ElementId> categoryIds = new List<ElementId>();
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Walls));
            List<FilterRule> filterRules = new List<FilterRule>();
            List<FillPatternElement> fillpatternlist = new FilteredElementCollector(doc).OfClass(typeof(FillPatternElement)).Cast<FillPatternElement>().ToList();
            using (Transaction transaction = new Transaction(doc, "Add view filter"))
            {
                transaction.Start();
                // Create ParameterFilterElement.
                ParameterFilterElement parameterFilter = ParameterFilterElement.Create(doc, "Example view filter", categoryIds);
                // Apply rules based on section shape and wall thickness.
                ElementId widthParameterId = new ElementId((int)BuiltInParameter.STRUCTURAL_SECTION_SHAPE);
                // Both rules go into one list and are set together, so a wall must match both of
                // them to get the override.
                filterRules.Add(ParameterFilterRuleFactory.CreateEqualsRule(widthParameterId, 1));
                ElementId wallWidthParameterId = new ElementId(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
                // The width comparison is made in Revit internal units, with 0.0001 as the
                // tolerance.
                filterRules.Add(ParameterFilterRuleFactory.CreateGreaterOrEqualRule(wallWidthParameterId, 4.921259842519685, 0.0001));
                // Set rules for ParameterFilterElement.
                parameterFilter.SetRules(filterRules);
                // Create override graphic settings to draw red walls.
                OverrideGraphicSettings overrideGraphicSettings = new OverrideGraphicSettings();
                overrideGraphicSettings.SetCutFillColor(new Color(255, 0, 0));
                overrideGraphicSettings.SetProjectionFillColor(new Color(255, 0, 0));
                // First throws if the document has no fill pattern element.
                overrideGraphicSettings.SetProjectionFillPatternId(fillpatternlist.First().Id);
                overrideGraphicSettings.SetCutFillPatternId(fillpatternlist.First().Id);
                // Add ParameterFilterElement to active view.
                // Turn on visibility and override graphics for ParameterFilterElement.
                view.AddFilter(parameterFilter.Id);
                // The filter must be added to the view before its visibility and overrides can be
                // set on it.
                view.SetFilterVisibility(parameterFilter.Id, true);//开启可见性
                view.SetFilterOverrides(parameterFilter.Id, overrideGraphicSettings);
                transaction.Commit();
            }
        }
        #region 创建融合体、旋转体

        /// <summary>
        /// 简单旋转体
        /// </summary>
        private FormArray CreateRevolveForm(Document document)
        {
            // Three model lines closing a triangle at z = 10 form the profile. A fourth line,
            // turned into a reference line, is the axis.
            FormArray formArray = null;

            ReferenceArray referenceArray = new ReferenceArray();

            XYZ a = new XYZ(0, 0, 10);
            XYZ b = new XYZ(100, 0, 10);
            var lineEx = Line.CreateBound(a, b);
            var line = this.MakeLine(document, a, b);
            //create sketch lines
            //line from (0,0,10) to (100,0,10)
            referenceArray.Append(line.GeometryCurve.Reference);

            a = new XYZ(100, 0, 10);
            b = new XYZ(100, 100, 10);
            line = this.MakeLine(document, a, b);
            //line from (100,0,10) to (100,100,10)
            referenceArray.Append(line.GeometryCurve.Reference);
            a = new XYZ(100, 100, 10);
            b = new XYZ(0, 0, 10);
            line = this.MakeLine(document, a, b);
            //line from (100,100,10) to (0,0,10)
            referenceArray.Append(line.GeometryCurve.Reference);

            //create rotation axis line
            a = new XYZ(-5, 0, 10);
            b = new XYZ(-5, 10, 10);

            var axis_Line = MakeLine(document, a, b);
            axis_Line.ChangeToReferenceLine();

            // The solid sweeps from angle 0 to π/4, which is a 45° revolve about the axis.
            formArray = document.FamilyCreate.NewRevolveForms(true, referenceArray, axis_Line.GeometryCurve.Reference, 0, Math.PI / 4);

            return formArray;
        }

        /// <summary>
        /// 融合体
        /// </summary>
        private Blend CreateBlend(Document familyDoc)
        {
            CurveArray profile1 = new CurveArray();
            CurveArray profile2 = new CurveArray();

            // Each profile is a full circle made from two half-arcs on a horizontal plane: radius
            // 10 at z = 0 and radius 5 at z = 10.
            var normal = XYZ.BasisZ;
            var plane = ApiChange.MultiVersionApi.NewPlane(normal, XYZ.Zero);
            SketchPlane sketchPlane = SketchPlane.Create(familyDoc, plane);
            var arc = Arc.Create(plane, 10, 0, Math.PI);
            var arc2 = Arc.Create(plane, 10, Math.PI, 2 * Math.PI);

            profile2.Append(arc);
            profile2.Append(arc2);

            plane = ApiChange.MultiVersionApi.NewPlane(normal, new XYZ(0, 0, 10));
            arc = Arc.Create(plane, 5, 0, Math.PI);
            arc2 = Arc.Create(plane, 5, Math.PI, 2 * Math.PI);

            profile1.Append(arc);
            profile1.Append(arc2);

            // With false the blend is a void. profile1 is passed as the top profile and profile2
            // as the base.
            Blend blend = familyDoc.FamilyCreate.NewBlend(false, profile1, profile2, sketchPlane);

            return blend;
        }
        #endregion 

        /// <summary>
        /// 绘制线
        /// </summary>
        public ModelCurve MakeLine(Document doc, XYZ ptA, XYZ ptB)
        {
            Autodesk.Revit.ApplicationServices.Application app = doc.Application;
            Line geomLine = Line.CreateBound(ptA, ptB);

            // The cross product of the two position vectors is normal to a plane through the
            // origin, ptA and ptB. For example, (0,0,10)×(100,0,10) = (0,1000,0). When both points
            // lie on one ray from the origin, the product is zero and the Z axis is used instead.
            XYZ norm = ptA.CrossProduct(ptB);
            if (norm.IsZeroLength())
                norm = XYZ.BasisZ;

            // The plane passes through ptB, so the line lies in the sketch plane whenever the
            // cross-product normal is used.
            Plane geomPlane = Plane.CreateByNormalAndOrigin(norm, ptB);

            SketchPlane sketch = SketchPlane.Create(doc, geomPlane);

            ModelCurve line = doc.FamilyCreate.NewModelCurve(geomLine, sketch);

            return line;
        }
        /// <summary>
        /// 放置顶板附加钢筋锚固板
        /// </summary>
        private void AddRebarAnchorSlab(Document familyDoc, XYZ position, int rebarDiameter, PlanarFace planarFace)
        {
            // Loads the named family from FamilyPath plus RevitVersion and places its first type.
            var fami = familyDoc.GetFamily("锚固板", FamilyPath + RevitVersion);
            var symbols = fami.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var symbol = symbols.First();
            // A family symbol has to be active before an instance of it can be placed.
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            // The reference direction is face normal × Z. For a horizontal face this product has
            // zero length.
            var direction = planarFace.FaceNormal.CrossProduct(XYZ.BasisZ);
            var fs = familyDoc.FamilyCreate.NewFamilyInstance(planarFace, position, direction, symbol);
            // The diameter comes in millimetres and is converted to feet before it is set.
            fs.LookupParameter("钢筋直径").Set(rebarDiameter.MmToFeet());
            var value = fs.LookupParameter("锚固厚度").AsDouble();
        }
        /// <summary>
        /// 获取顶板的钢筋绘制线
        /// </summary>
        private List<Line> GetRebarLines(Floor floor, int diameter)
        {
            List<Line> rebarLines = new List<Line>();
            var planarFaces = floor.GetFaces<PlanarFace>().ToList();
            // Bar lines are laid out from the face whose normal is −Z, the underside of the floor.
            PlanarFace face = planarFaces.GetFace(-XYZ.BasisZ);
            var lineList = face.GetFaceEdges().Cast<Line>().ToList();
            var points = lineList.GetRectangleVertexPoints();//只是同一方向的坐标点
            var points2Lines = points.GetPoints2Lines();

            points.Sort(new XYZComparer());
            var markPoint = points.First();

            // Among the edges that touch the corner markPoint, the longer one (line1) gives the
            // bar direction. The shorter one (line2) is the width across which the bars are
            // spaced.
            var line1 = points2Lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(markPoint) < 0.01).ElementAt(0);
            var line2 = points2Lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(markPoint) < 0.01).ElementAt(1);
            // Each direction is flipped when the edge ends at markPoint, so both directions point
            // away from that corner.
            var 直线方向1 = line1.Direction;
            if (line1.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
            {
                直线方向1 = -直线方向1;
            }
            var 直线方向2 = line2.Direction;
            if (line2.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
            {
                直线方向2 = -直线方向2;
            }
            // From here on, offsets are in millimetres and are converted to feet only when they
            // are added to a point.
            int mark1 = 30; //点到端点距离
            int mark2 = 200;  //两根水平钢筋间距
            int mark3 = 30; //钢筋相距板顶距
            var structuralThickness = line2.ApproximateLength.FeetToMm(2);
            var length2 = line1.ApproximateLength.FeetToMm(2);
            var markWidth = structuralThickness - 2 * mark1;
            // Worked example for a 1000 mm width: markWidth = 940, num = 4 and lastWidth = 140.
            // The bars are offset 0, 200, 400, 600, 770 and 940 from startPoint, so the last bar
            // sits 30 mm from the far edge.
            int num = (int)(markWidth / mark2);
            var distance = mark3 + diameter / 2.0;
            var startPoint = markPoint.Add(XYZ.BasisZ * distance.MmToFeet());
            startPoint = startPoint.Add(直线方向2 * mark1.MmToFeet());
            var endPint = startPoint.Add(直线方向1 * length2.MmToFeet());
            var line3 = Line.CreateBound(startPoint, endPint);
            rebarLines.Add(line3);
            // When markWidth divides evenly, for example 860 → 800, lastWidth is 0 and the bars
            // fall at 0, 200, 400, 600 and 800.
            var lastWidth = markWidth % mark2;
            for (int i = 0; i < num; i++)
            {
                // On the last pass with a remainder, the bar is placed halfway between the
                // previous bar and the final edge bar instead of a full step further.
                if (lastWidth > 0 && i == num - 1)
                {
                    var ptA = startPoint.Add(直线方向2 * (i * mark2 + mark2 / 2 + lastWidth / 2).MmToFeet());
                    var ptB = endPint.Add(直线方向2 * (i * mark2 + mark2 / 2 + lastWidth / 2).MmToFeet());
                    var line = Line.CreateBound(ptA, ptB);
                    rebarLines.Add(line);
                    break;
                }
                var ptAa = startPoint.Add(直线方向2 * (i + 1) * mark2.MmToFeet());
                var ptBb = endPint.Add(直线方向2 * (i + 1) * mark2.MmToFeet());
                var lineL = Line.CreateBound(ptAa, ptBb);
                rebarLines.Add(lineL);
            }
            // This adds the final bar at exactly markWidth, mark1 from the opposite edge.
            if (lastWidth > 0)
            {
                var ptLine = startPoint.Add(直线方向2 * (num * mark2 + lastWidth).MmToFeet());
                var ptLineEnd = endPint.Add(直线方向2 * (num * mark2 + lastWidth).MmToFeet());
                var endLine = Line.CreateBound(ptLine, ptLineEnd);
                rebarLines.Add(endLine);
            }
            return rebarLines;
        }
        /// <summary>
        /// 创建钢筋
        /// </summary>
        private void CreateRebars(Document doc, List<Line> rebarLines, int diameter)
        {
            // Grade "C" maps to "HRB400", so the bar type name looks like "12 HRB400".
            var rebarGrade = GetRebarGrade("C");
            var floor = _hostElement;
            // Single throws unless exactly one rebar shape is named "01".
            RebarShape rebarShape = new FilteredElementCollector(doc).OfClass(typeof(RebarShape)).Cast<RebarShape>().Single(a => a.Name == "01");
            var rebarType = GetRebarTypeByName(doc, diameter, rebarGrade);
            // For a diameter of 20 this gives 40/20 + 2.25 = 4.25. The hook helper then reduces it
            // by 3 to 1.25.
            var multiplier = 40d / diameter + 2.25;//JGJ3-2012中要求,一般情况下的12.9.8条规定,应为 40d+3d 同理采用三级钢筋最小弯曲直径3.5d
            var rebarHookAngle = Math.PI * 0.75;

            // Each call creates a new hook type in the document, so one CreateRebars run adds two
            // hook types.
            var leftHook = GetRebarHookBarType(doc, rebarHookAngle, multiplier); //取135度的钢筋钩
            var rightHook = GetRebarHookBarType(doc, rebarHookAngle, multiplier); //取135度的钢筋钩
            foreach (Line line in rebarLines)
            {
                XYZ normal = XYZ.BasisZ;//3D

                IList<Curve> curveList = new List<Curve>();
                curveList.Add(line);
                //create a rebar with the specified Shape, Type, curve set , Hook, orientation and base
                var rebar = Rebar.CreateFromCurvesAndShape(doc, rebarShape, rebarType, null, null, floor, normal, curveList,
                    RebarHookOrientation.Left, RebarHookOrientation.Right);
                // The shape's "A" segment length is set to the line length, in feet.
                rebar.LookupParameter("A").Set(line.ApproximateLength);
                rebar.SetHookTypeId(0, leftHook.Id);
                rebar.SetHookTypeId(1, rightHook.Id);

                var originPoint = line.GetEndPoint(0);
                // Fits the bar into a box that starts at the line start, runs along the line for
                // its full length and uses the Z axis as its second direction.
                rebar.ScaleToBox(originPoint, line.Direction * line.ApproximateLength, normal);
                rebar.SetSolidInView(this.ActiveDocument.ActiveView as View3D, true);
                rebar.SetUnobscuredInView(this.ActiveDocument.ActiveView, true);
            }
        }
        /// <summary>
        /// 根据名称获取钢筋类型
        /// </summary>
        private RebarBarType GetRebarTypeByName(Document doc, int diameter, string rebarGrade)
        {
            // The name is built as "<diameter> <grade>", for example 16 with "HRB400" gives "16
            // HRB400".
            var typeName = diameter + " " + rebarGrade;
            var rebarBarAllTypes = new FilteredElementCollector(doc).OfClass(typeof(RebarBarType)).Cast<RebarBarType>().ToList();
            // Single throws if no bar type, or more than one, has that name.
            var type = rebarBarAllTypes.Single(a => a.Name == typeName);
            return type;
        }
        /// <summary>
        /// 获取钢筋钩子的类型
        /// </summary>
        private RebarHookType GetRebarHookBarType(Document document, double angle, double multiplier)
        {
            // The multiplier is reduced by 3 before RebarHookType.Create.
            RebarHookType rebarHookType = RebarHookType.Create(document, angle, multiplier - 3);
            return rebarHookType;
        }
        /// <summary>
        /// 获取钢筋等级
        /// </summary>
        private string GetRebarGrade(string grade)
        {
            var gradeName = string.Empty;
            // ToUpper makes lowercase letters match too. A null grade throws here.
            switch (grade.ToUpper())
            {
                case "A":
                    gradeName = "HPB300";
                    break;
                case "B":
                    gradeName = "HRB335";
                    break;
                case "C":
                    gradeName = "HRB400";
                    break;
                case "D":
                    gradeName = "HRB500";
                    break;
            }
            // Any letter other than A–D leaves the empty string.
            return gradeName;
        }
        /// <summary>
        /// 创建工作平面
        /// </summary>
        private SketchPlane GetSketchPlane(Document doc, Line line)
        {
            SketchPlane sketch = null;
            Plane plane = null;
            XYZ normal = XYZ.BasisZ;
            if (line.Direction.Normalize().IsAlmostEqualTo(XYZ.BasisZ) ||
                line.Direction.Normalize().IsAlmostEqualTo(-XYZ.BasisZ))
            {
                normal = XYZ.BasisX;
            }

            // The plane's normal is the line direction, so the sketch plane is perpendicular to
            // the line at its start point.
            plane = ApiChange.MultiVersionApi.NewPlane(line.Direction, line.GetEndPoint(0));
            sketch = SketchPlane.Create(doc, plane);
            return sketch;
        }
    }
}
