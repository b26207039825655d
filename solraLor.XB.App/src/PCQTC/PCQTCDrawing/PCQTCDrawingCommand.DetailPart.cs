/*
 * Lays out a wall's construction-detail area and its rebar table in a drawing model. The
 * common-details block goes at the schedule point, and part detail drawings are stacked downward
 * beneath it, each one beam-height band (h1) lower than the last. Detail B is added only when the
 * wall has a groove with the matching name. The rebar table is drawn by the shared wall-drawing
 * routine, and the point it returns is stored in _pointSchedule.
 */
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;
using ExternalCommandData = Autodesk.Revit.UI.ExternalCommandData;
using TransactionStatus = Autodesk.Revit.DB.TransactionStatus;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    /// <summary>
    /// PCQTC立面生成
    /// </summary>
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        #region 画施工详图

        void DrawDetailPart(PCQTCWall pcqtcWall, Drawing.ModelBase modelBase, Point2D pointSchedule)
        {
            var point = pointSchedule;
            modelBase.AddEntity(point, new DxfInsert(modelBase.GetBlock("SYVENIA-Common_details"))
            {
                Layer = modelBase.GetLayer(Drawing.XBConfig.PCText),
            });

            var h = 1015;
            var w = pcqtcWall.BeamWidth * 4;
            var h1 = pcqtcWall.BeamHeight * 6;
            // For example, BeamWidth 200 and BeamHeight 300 give w = 800 and h1 = 1800, so detail
            // A sits 800 left of and 2815 below the schedule point.
            var pointDetail = pointSchedule + new Vector2D(-w, -h1 - h);
            var pv = new Vector2D(0, -h1);
            modelBase.AddEntity(pointDetail, pcqtcWall.GetPartA_Details(modelBase));

            pointDetail += pv;
            // The B detail is drawn only if any groove has this exact name; otherwise its slot
            // stays empty, but the point still advances.
            var g = pcqtcWall.AntiShearGrooves.Where(x=> x.Name == "填充墙柔性材料");
            if (g.Any())
            {
                modelBase.AddEntity(pointDetail, pcqtcWall.GetPartB_Details(modelBase));
            }
            pointDetail += pv;
        }

        #endregion

        #region 绘制钢筋表格

        /// <summary>
        /// 绘制钢筋表格：与预制填充墙出图共用，引线标注在本图各视图处
        /// </summary>
        private void DrawRebarTable(PCQTCWall pcqtcWall, ModelBase modelBase, Point2D pointMaterial)
        {
            // The returned point replaces any earlier value in _pointSchedule.
            _pointSchedule = PCQTDrawingCommand.DrawRebarTable(pcqtcWall, modelBase, pointMaterial, _rebarViewOrigin, _ecutViewOrigin, _ccutViewOrigin, _dcutViewOrigin);
        }

        #endregion
    }
}
