/*
 * Lets the user pick one precast infill wall instance in Revit, reads the wall data stored on its
 * family, draws a set of views, a level line, a frame and tables into a new ModelBase, and offers
 * to save it as a DWG file. The Point2D fields are shared by the draw methods. The tables are
 * chained: DrawRebarTable gets _pointMaterial and DrawDetailPart gets _pointSchedule, both read
 * after the earlier draw calls have run, so the call order in Invoke matters.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Filters;
using solraLor.XB.App.PCQTC.PCQTCExtension;
using System.Windows.Forms;
using WW.Math;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    /// <summary>
    /// 生产预制填充墙
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        private Point2D _rightViewOrigin;
        private Point2D _backViewOrigin;
        private Point2D _leftViewOrigin;
        private Point2D _innerViewOrigin;
        private Point2D _rebarViewOrigin;

        private Point2D _acutViewOrigin;
        private Point2D _bcutViewOrigin;
        private Point2D _ccutViewOrigin;
        private Point2D _dcutViewOrigin;
        private Point2D _ecutViewOrigin;

        private Point2D _pointMaterial;
        private Point2D _pointSchedule;
        private int _offsetX = 0;

        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (!base.CanExecute(parameter)) return false;
            // The command is enabled only when the function control string mentions infill walls
            // ("填充墙").
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("填充墙")) return false;

            var uiApp = parameter.Tag as UIApplication;
            // When the ribbon item carries a UIApplication, an open active document is also
            // required; without one the command stays enabled.
            if (uiApp != null) return uiApp.ActiveUIDocument != null;
            return true;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Reference refer = null;
            try
            {
                // Only elements whose family name matches the PCQTC wall tokens can be picked;
                // cancelling the pick throws, which returns Failed.
                refer = ActiveUIDocument.Selection.PickObject(ObjectType.Element, new SelectionFilterByFunc(w => w.IsLegalFamilyName(BimToken.PCQTCWallTokens), true), "选择预制有窗填充墙实例");
            }
            catch
            {
                return Result.Failed;
            }

            if (refer == null)
            {
                TaskDialog.Show("恒远", "选择预制填充墙实例");
                return Result.Failed;
            }

            var element = ActiveDocument.GetElement(refer.ElementId) as FamilyInstance;

            var pcqtcWall = element.Symbol.Family.GetData<PCQTCWall>(Resources.PCQTCWallGuid, "PCQTWallData");
            var cad = new ModelBase();

            pcqtcWall.Init(cad);

            // With no profiles, _offsetX is not recomputed and keeps its current value.
            bool has = pcqtcWall.Profiles != null && pcqtcWall.Profiles.Any();
            if (has)
            {
                // If the wall is at least as wide as the beam, only profiles whose centre lies
                // above the beam underside count. For example, LevelHeight 3000, BeamHeight 600
                // and BeamOverLevelHeight 0 keep profiles with centre Z above 2400 mm. _offsetX is
                // then the smallest start-point Y, in millimetres.
                if (!(pcqtcWall.Width < pcqtcWall.BeamWidth))
                {
                    _offsetX = pcqtcWall.Profiles.Where(a => a.CenterPoint().Z.FeetToMm(2) > pcqtcWall.LevelHeight - pcqtcWall.BeamHeight + pcqtcWall.BeamOverLevelHeight).Min(a => a.GetEndPoint(0).Y).FeetToMm(2);
                }
                else
                {
                    _offsetX = pcqtcWall.Profiles.Min(a => a.GetEndPoint(0).Y).FeetToMm(2);
                }
            }

            // Zero is the shared origin for the right view, the frame and the material table.
            var originPoint = Point2D.Zero;

            DrawRightView(pcqtcWall, cad, originPoint);

            DrawBackView(pcqtcWall, cad);

            DrawLeftView(pcqtcWall, cad);

            DrawView_A(pcqtcWall, cad);

            DrawFrontView(pcqtcWall, cad);

            DrawView_B(pcqtcWall, cad);

            DrawBackTopView(pcqtcWall, cad);

            DrawRebarView(pcqtcWall, cad);

            DrawView_D(pcqtcWall, cad);

            DrawView_E(pcqtcWall, cad);

            DrawView_C(pcqtcWall, cad);

            DrawBottmView(pcqtcWall, cad);

            DrawLevelLine(pcqtcWall, cad);

            DrawWireframe(cad, originPoint);

            DrawMaterialTable(pcqtcWall, cad, originPoint);
            DrawRebarTable(pcqtcWall, cad, _pointMaterial);
            DrawDetailPart(pcqtcWall, cad, _pointSchedule);

            var sfg = new SaveFileDialog();
            sfg.Filter = "CAD图纸 (*.dwg)|*.dwg";
            sfg.DefaultExt = ".dwg";
            sfg.Title = "剪力墙出图";
            sfg.FileName = element.Name;
            // If the dialog is cancelled, nothing is written, yet the command still returns
            // Succeeded.
            if (sfg.ShowDialog() == DialogResult.OK)
            {
                cad.Save(sfg.FileName);
            }

            return Result.Succeeded;
        }
    }
}
