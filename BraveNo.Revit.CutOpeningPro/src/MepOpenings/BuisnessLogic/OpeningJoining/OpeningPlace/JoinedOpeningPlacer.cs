/*
 * Places one opening family instance for a joined opening and sizes it from the joined boundary.
 * Provide takes the boundary's left-to-right vector, the insertion point and the face reference.
 * When the host carries a link instance, it maps these into the current project before creating
 * the instance on the face. It then writes height and width and regenerates. Any exception is
 * swallowed, so a null return means nothing was placed.
 */
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils.CreateElementUtils;
using BraveNo.ElementUtils;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.OpeningPlace
{
    public class JoinedOpeningPlacer : IValueProvider<JoinOpeningInsertionData, FamilyInstance>
    {
        CutDocumentManager _docH;

        public JoinedOpeningPlacer(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public FamilyInstance Provide(JoinOpeningInsertionData insertionData)
        {
            FamilyInstance insertedOpening = null;

            try
            {
                XYZ direction = insertionData.Boundary.LeftToRightV;

                XYZ point = insertionData.Point;

                Reference reference = insertionData.FaceReference;

                // The reference is turned into a link reference, and point and direction go
                // through the link instance transform, so the instance is placed in project
                // coordinates rather than link-local ones.
                if (insertionData.Host.DocInst != null)
                {
                    reference = reference.CreateLinkReference(insertionData.Host.DocInst as RevitLinkInstance);

                    point = insertionData.Host.DocInst.GetTransform().OfPoint(point);

                    direction = insertionData.Host.DocInst.GetTransform().OfVector(direction);
                }

                insertedOpening = CreateFamilyInstanceUtils.NewFamilyInstance(_docH.CurrentProjectDocument, reference, point, direction, insertionData.FS);

                if (insertedOpening != null)
                {
                    insertedOpening.SetParameterValue(GlobalParametersOpenings.h_ParameterName, insertionData.Boundary.H);

                    insertedOpening.SetParameterValue(GlobalParametersOpenings.b_ParameterName, insertionData.Boundary.W);

                    // Regenerates after both size parameters are written, so the model reflects
                    // the new size.
                    _docH.RegenerateDocument();
                }
            }
            catch
            {}

            return insertedOpening;
        }
    }
}
