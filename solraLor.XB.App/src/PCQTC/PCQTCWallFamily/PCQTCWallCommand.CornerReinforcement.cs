/*
 * Builds bent corner reinforcement bars for a PCQTC wall inside a family document and records each
 * one on the wall model. It prepares a 6 mm radius profile symbol and a named bar material. Each
 * corner point becomes a three-segment path: a horizontal leg, a 45° diagonal in the XZ plane, and
 * a vertical leg. A circular profile is swept along each path, and the helper curves are then
 * deleted. Points are used twice, once as given for the lower bars and once raised by WindowHeight
 * for the upper bars, and each sweep adds one entry to the wall's ComplexShapeRebars.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    using DB = Autodesk.Revit.DB;

    public partial class PCQTCWallCommand : BaseCommand
    {
        /// <summary>
        /// Does nothing for an empty pointList. It adds and deletes elements in familyDoc, so it
        /// must run inside an open Revit transaction.
        /// </summary>
        private void CreateCornerReinforcementRebars(DB.Document familyDoc, DB.Family profileFamily, solraLor.XB.DB.PC.PCQTCWall pcqtcWall, List<XYZ> pointList)
        {
            // The bar diameter is 12 mm, so the profile radius is 6 mm by integer division; 200 mm
            // is each leg length and half the diagonal.
            int diameter_mm = 12;
            int lengthAll_mm = 200;
            if (pointList.Any())
            {
                var familySymbolList = profileFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<DB.FamilySymbol>().ToList();

                // Picks a symbol whose 轮廓半径, converted to millimetres and rounded to two decimals,
                // equals exactly 6.
                var familySymbol = familySymbolList.Where(a => a.LookupParameter("轮廓半径").AsDouble().FeetToMm(2) ==
                                          diameter_mm / 2).FirstOrDefault();
                if (familySymbol == null)
                {
                    // Otherwise it duplicates the first symbol as 钢筋轮廓半径6 with a 6 mm radius,
                    // which later calls then find; First throws if the family has no symbols.
                    familySymbol = familySymbolList.First().Duplicate($"钢筋轮廓半径{diameter_mm / 2}") as DB.FamilySymbol;
                    familySymbol.LookupParameter("轮廓半径").Set((diameter_mm / 2).MmToFeet());
                }
                if (!familySymbol.IsActive)
                {
                    familySymbol.Activate();
                }
                var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(DB.Material)).Cast<DB.Material>().ToList();
                // The material is looked up by name so repeated calls share one. If it is absent,
                // the first material is duplicated and tinted RGB(127, 223, 255); First throws if
                // the document has none.
                var material = materialList.Where(a => a.Name == "ButtomRebarMaterial").FirstOrDefault();
                if (material == null)
                {
                    material = materialList.First().Duplicate("ButtomRebarMaterial");
                    var CustomColor = new DB.Color(127, 223, 255);
                    material.Color = CustomColor;
                    material.SurfacePatternColor = CustomColor;
                    material.CutPatternColor = CustomColor;
                }

                // This is a full circle at the origin in the XY plane. 6 / 2 is integer division
                // giving 3, so the radius is 3 / 304.8 feet, i.e. 3 mm.
                var arc = Arc.Create(ApiChange.MultiVersionApi.NewPlane(XYZ.BasisZ, XYZ.Zero), 6 / 2 / 304.8, 0, Math.PI * 2);
                var ccrarrIn = new CurveArrArray();
                var caIn = new CurveArray();
                caIn.Append(arc);
                ccrarrIn.Append(caIn);

                //创建钢筋
                var pointList1 = pointList.OrderBy(a => a.X).ToList();
                // Holds one three-line path per bar: all lower bars first, then all upper bars.
                List<List<Line>> lines = new List<List<Line>>();
                // Points are sorted by X; the first two get left-hand directions and every later
                // one (i > 1) right-hand directions, even when a point is skipped.
                for (int i = 0; i < pointList1.Count; i++)
                {
                    var point = pointList1[i];
                    // Skips points not strictly above BottomOffset or not strictly between
                    // LeftSideLength and LeftSideLength + Length (all in mm).
                    if (!(point.Z.FeetToMm(2) > pcqtcWall.BottomOffset) || !(point.X.FeetToMm(2) > pcqtcWall.LeftSideLength) || !(point.X.FeetToMm(2) < pcqtcWall.LeftSideLength + pcqtcWall.Length))
                    {
                        continue;
                    }
                    // Moves the point diagonally down-left (down-right for i > 1) by cover plus
                    // bar radius.
                    var dirX = new XYZ(-1, 0, -1).Normalize();
                    if (i > 1)
                    {
                        dirX = new XYZ(1, 0, -1).Normalize();
                    }
                    var pointV = point.Add(dirX * (pcqtcWall.ProtectiveLayerThickness.MmToFeet()
                        + (diameter_mm / 2).MmToFeet()));
                    //方向Y
                    var dirY = XYZ.BasisY;
                    // Points beyond half the width move toward -Y and the rest toward +Y, so the
                    // bar sits inside the wall; a point exactly at half the width moves +Y.
                    if (point.Y.CompareTo(pcqtcWall.Width.MmToFeet() / 2) > 0)
                    {
                        dirY = -dirY;
                    }
                    // The Y offset is cover + window distribution bar diameter + 12 + 6 mm.
                    pointV = pointV.Add(dirY * (pcqtcWall.ProtectiveLayerThickness.MmToFeet()
                         + _pcqtcDataModel.WindowDistributionRebarDiameter.MmToFeet() + diameter_mm.MmToFeet() + (diameter_mm / 2).MmToFeet()));

                    // For dirX = (-1,0,-1)/√2 this gives (1,0,-1)/√2; for i > 1 it gives
                    // (-1,0,-1)/√2, so the diagonal is always perpendicular to dirX.
                    var dirZ = dirX.CrossProduct(XYZ.BasisY);
                    if (i > 1)
                    {
                        dirZ = dirX.CrossProduct(-XYZ.BasisY);
                    }
                    // The diagonal is 400 mm centred on pointV; with the directions above,
                    // startPoint is always the lower end.
                    var startPoint = pointV.Add(dirZ * lengthAll_mm.MmToFeet());
                    var endPoint = pointV.Add(-dirZ * lengthAll_mm.MmToFeet());
                    var list1 = new List<Line>();
                    XYZ dirX2 = XYZ.BasisX;
                    if (i > 1)
                    {
                        dirX2 = -XYZ.BasisX;
                    }

                    // A 200 mm horizontal leg runs into the lower end (from +X, or from -X for i >
                    // 1), and a 200 mm vertical leg rises from the upper end.
                    var line_1 = Line.CreateBound(startPoint.Add(dirX2 * lengthAll_mm.MmToFeet()), startPoint);
                    var line_2 = Line.CreateBound(startPoint, endPoint);
                    var line_3 = Line.CreateBound(endPoint, endPoint.Add(XYZ.BasisZ * lengthAll_mm.MmToFeet()));

                    // If the start were higher, the legs swap so that the vertical leg stays on
                    // the upper end.
                    if (startPoint.Z.CompareTo(endPoint.Z) > 0)
                    {
                        line_1 = Line.CreateBound(startPoint.Add(XYZ.BasisZ * lengthAll_mm.MmToFeet()), startPoint);
                        line_2 = Line.CreateBound(startPoint, endPoint);
                        line_3 = Line.CreateBound(endPoint, endPoint.Add(dirX2 * lengthAll_mm.MmToFeet()));
                    }
                    list1.Add(line_1);
                    list1.Add(line_2);
                    list1.Add(line_3);

                    lines.Add(list1);
                }

                // Upper bars use the same points raised by WindowHeight, with no BottomOffset
                // check.
                for (int i = 0; i < pointList1.Count; i++)
                {
                    var point = pointList1[i];
                    var startPoint = point.Add(XYZ.BasisZ * _pcqtcDataModel.WindowHeight.MmToFeet());
                    if (!(startPoint.X.FeetToMm(2) > pcqtcWall.LeftSideLength) || !(startPoint.X.FeetToMm(2) < pcqtcWall.LeftSideLength + pcqtcWall.Length))
                    {
                        continue;
                    }
                    // Moves the point diagonally up-left (up-right for i > 1).
                    var dirX = new XYZ(-1, 0, 1).Normalize();
                    if (i > 1)
                    {
                        dirX = new XYZ(1, 0, 1).Normalize();
                    }
                    //方向X
                    var pointV = startPoint.Add(dirX * (pcqtcWall.ProtectiveLayerThickness.MmToFeet()
                        + (diameter_mm / 2).MmToFeet()));
                    //方向Y
                    var dirY = XYZ.BasisY;
                    if (startPoint.Y.CompareTo(pcqtcWall.Width.MmToFeet() / 2) > 0)
                    {
                        dirY = -dirY;
                    }
                    pointV = pointV.Add(dirY * (pcqtcWall.ProtectiveLayerThickness.MmToFeet()
                         + _pcqtcDataModel.WindowDistributionRebarDiameter.MmToFeet() + diameter_mm.MmToFeet() + (diameter_mm / 2).MmToFeet()));

                    // For dirX = (-1,0,1)/√2 this gives (-1,0,-1)/√2, and for i > 1 it gives
                    // (1,0,-1)/√2, so endPoint is the lower end of the diagonal.
                    var dirZ = dirX.CrossProduct(XYZ.BasisY);
                    if (i > 1)
                    {
                        dirZ = dirX.CrossProduct(-XYZ.BasisY);
                    }
                    var endPoint = pointV.Add(dirZ * lengthAll_mm.MmToFeet());
                    var endPoint2 = pointV.Add(-dirZ * lengthAll_mm.MmToFeet());
                    var list1 = new List<Line>();
                    XYZ dirX2 = XYZ.BasisX;
                    if (i > 1)
                    {
                        dirX2 = -XYZ.BasisX;
                    }

                    // A 200 mm vertical leg runs down from the lower end, and a horizontal leg
                    // runs from the upper end along dirX2.
                    var line_1 = Line.CreateBound(endPoint.Add(-XYZ.BasisZ * lengthAll_mm.MmToFeet()), endPoint);
                    var line_2 = Line.CreateBound(endPoint, endPoint2);
                    var line_3 = Line.CreateBound(endPoint2, endPoint2.Add(dirX2 * lengthAll_mm.MmToFeet()));

                    if (endPoint.Z.CompareTo(endPoint2.Z) > 0)
                    {
                        line_1 = Line.CreateBound(endPoint.Add(dirX2 * lengthAll_mm.MmToFeet()), endPoint);
                        line_2 = Line.CreateBound(endPoint, endPoint2);
                        line_3 = Line.CreateBound(endPoint2, endPoint2.Add(-XYZ.BasisZ * lengthAll_mm.MmToFeet()));
                    }
                    list1.Add(line_1);
                    list1.Add(line_2);
                    list1.Add(line_3);

                    lines.Add(list1);
                }

                // Each path becomes model curves whose references drive one sweep.
                foreach (var list in lines)
                {
                    var referenceArray = new DB.ReferenceArray();
                    foreach (var line in list)
                    {
                        var candidate = Utils.FamilyModelCurveUtils.CreateModelCurve(familyDoc, line);
                        referenceArray.Append(candidate.GeometryCurve.Reference);
                    }

                    // Builds a fresh profile from the shared circle for each sweep.
                    var profile = familyDoc.Application.Create.NewCurveLoopsProfile(ccrarrIn);

                    // Creates a solid sweep with the profile placed at the start of the first path
                    // curve.
                    var sweep = familyDoc.FamilyCreate.NewSweep(true, referenceArray, profile, 0,
                                    DB.ProfilePlaneLocation.Start);

                    // Sets the built-in parameter with this numeric id to the symbol chosen above.
                    sweep.get_Parameter((BuiltInParameter)(-1001816)).Set(familySymbol.Id);
                    sweep.LookupParameter("材质").Set(material.Id);
                    //删除线
                    for (int i = 0; i < referenceArray.Size; i++)
                    {
                        // Deletes the helper model curves; the Line objects remain in list for the
                        // rebar record.
                        var candidateId = referenceArray[i].ElementId;
                        familyDoc.Delete(candidateId);
                    }

                    // For the default paths the length is about 200 + 400 + 200 = 800 mm. The
                    // location is the midpoint of list[1], the diagonal.
                    ComplexShapeRebar rebar = new ComplexShapeRebar
                    {
                        Diameter = diameter_mm,
                        ID = sweep.Id.IntegerValue.ToString(),
                        Length = list.Sum(a => a.Length.FeetToMm(2)),
                        Name = "护角筋",
                        Location = list[list.Count / 2].CenterPoint(),
                        RebarType = pcqtcWall.RebarGrade,
                        RebarLines = list
                    };
                    pcqtcWall.ComplexShapeRebars.Add(rebar);
                }
            }
        }
    }
}
