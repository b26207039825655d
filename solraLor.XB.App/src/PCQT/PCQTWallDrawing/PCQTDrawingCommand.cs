/*
 * Builds a DWG drawing set for one picked prefab infill-wall instance. It reads the PCQTWall data
 * stored on the instance's family and initialises a shared ModelBase from it. A fixed sequence of
 * Draw calls then adds the views, level line, frame and tables to that model, and the model is
 * saved to a path the user chooses. The fields hold 2D positions on the drawing sheet.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.Properties;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Filters;
using WW.Cad.Model;
using WW.Cad.Model.Objects;
using WW.Math;
using WW.Math.Geometry;
using View = Autodesk.Revit.DB.View;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    [Transaction(TransactionMode.Manual)]
    public partial class PCQTDrawingCommand : BaseCommand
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

        /// <summary>
        /// Enabled only when base checks pass and functionControl contains the exact entry "填充墙"
        /// among its comma-separated values. For example, "A,填充墙" passes, but "填充墙 " with a
        /// trailing space does not. When the Tag is a UIApplication, an open active document is
        /// also required.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (string.IsNullOrEmpty(functionControl) || !functionControl.Split(',').Where(a => a == "填充墙").Any())
            {
                return false;
            }

            var pUiApplication = parameter.Tag as UIApplication;
            if (pUiApplication != null)
                return pUiApplication.ActiveUIDocument != null;

            return true;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Reference reference = null;
            try
            {
                // The filter accepts only elements whose parameter "承载预制构件" equals "预制填充墙".
                // PickObject throws when the user cancels, and the catch turns that, like any
                // other exception, into Failed.
                reference =
                    ActiveUIDocument.Selection.PickObject(ObjectType.Element,
                        new SelectionFilterByFunc(a => a.LookupParameter("承载预制构件").AsString().Equals("预制填充墙"), true),
                        "选择预制填充墙实例");
            }
            catch
            {
                return Result.Failed;
            }

            if (reference == null)
            {
                TaskDialog.Show("华筑", "选择预制填充墙实例");
                return Result.Failed;
            }

            var instance = ActiveDocument.GetElement(reference.ElementId) as FamilyInstance;
            var model = instance.Symbol.Family.GetData<PCQTWall>(Resources.PCQTWallGuid, "PCQTWallData");

          var objectModel = new ModelBase();
          model.Init(objectModel);

          //墙距离左窗口边缘的距离
           if (model.Profiles != null && model.Profiles.Any())
          {
                     // When the wall is at least as wide as the beam, only profiles whose centre
                     // height in mm is above LevelHeight − BeamHeight + BeamOverLevelHeight count.
                     // For example, 2900 − 500 + 0 gives 2400. Min throws if no profile passes
                     // this test.
                     if (!(model.Width < model.BeamWidth))
                     {
                         _offsetX = model.Profiles.Where(a =>
                                         a.CenterPoint().Z.FeetToMm(2) > model.LevelHeight - model.BeamHeight + model.BeamOverLevelHeight)
                             .Min(a => a.GetEndPoint(0).Y).FeetToMm(2);
                     }
                     else
                     {
                         _offsetX = model.Profiles
                             .Min(a => a.GetEndPoint(0).Y).FeetToMm(2);
                     } 
          }

          // The sheet origin is passed to the right view, the wireframe and the material table.
          var paperCenterPoint = Point2D.Zero;

            DrawRightView(model, objectModel, paperCenterPoint);
            DrawBackView(model, objectModel);
            DrawLeftView(model, objectModel);
            DrawView_A(model, objectModel);
            DrawFrontView(model, objectModel);
            DrawView_B(model, objectModel);
            DrawBackTopView(model, objectModel);
            DrawRebarView(model, objectModel);
            DrawView_D(model, objectModel);
            DrawView_E(model, objectModel);
            DrawView_C(model, objectModel);
            DrawBottmView(model, objectModel);
            DrawLevelLine(model, objectModel);
            DrawWireframe(objectModel, paperCenterPoint);
            DrawMaterialTable(model, objectModel, paperCenterPoint);
            // Nothing in this method assigns _pointMaterial or _pointSchedule. These two calls
            // receive them as their positions, so they run after the earlier Draw calls.
            DrawRebarTable(model, objectModel, _pointMaterial);
            DrawDetailPart(model, objectModel, _pointSchedule);
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CAD图纸 (*.dwg)|*.dwg";
            saveFileDialog.DefaultExt = ".dwg";
            saveFileDialog.Title = "剪力墙出图";
            saveFileDialog.FileName = instance.Name;
            // Cancelling the dialog skips saving, but the command still returns Succeeded.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
               objectModel.Save(saveFileDialog.FileName);
            }
          
            return Result.Succeeded;
        }
    }
}
