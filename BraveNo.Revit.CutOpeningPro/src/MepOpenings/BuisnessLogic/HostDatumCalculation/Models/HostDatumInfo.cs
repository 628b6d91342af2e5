/*
 * Holds the geometric datum of a host object that an opening is cut through: its document,
 * element, faces, frame vectors and a string-keyed bag of extra values. HostObjectDatumInfo keeps
 * the exterior and interior face lists apart and presents them together through Faces.
 * GetBoundingPlanes derives planes from Faces along the frame normal.
 */
using BraveNo.ElementExtentions;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.GeometryAnalyzer.ValueObjects;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models
{
    public interface IHostDatumInfo
    {
        DocumentInfo DocInfo { get; set; }
        Element E { get; set; }
        List<FaceInfo> Faces { get; set; }
        FrameVectorBase Vectors { get; set; }
        Dictionary<string, object> AdditionalData { get; set; }
    }

    public class HostObjectDatumInfo : IHostDatumInfo
    {
        public DocumentInfo DocInfo { get; set; }
        public Element E { get; set; }
        public Dictionary<string, object> AdditionalData { get; set; } = new Dictionary<string, object>();
        private BoundingPlanes _bp { get; set; }

        /// <summary>
        /// Returns _bp when it is set; otherwise it parses planes from Faces along the Vectors
        /// normal with the identity transform. It gives null when Faces is empty, when Vectors is
        /// null or when parsing throws.
        /// </summary>
        public BoundingPlanes GetBoundingPlanes()
        {
            BoundingPlanes bp = null;

            try
            {
                if (_bp != null) { bp = _bp; }
                else if (!CollectionUtils.IsNullOrEmptyIList(Faces) && Vectors != null) 
                { 
                    bp = new GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.BoundingPlanesParser()
                    .Parse(Vectors.GetPV(Vectors.Normal), Faces, Transform.Identity);
                }
            }
            catch { }

            return bp;
        }

        public List<FaceInfo> ExteriorFaces { get; set; } = new List<FaceInfo>();
        public List<FaceInfo> InteriorFaces { get; set; } = new List<FaceInfo>();

        public List<FaceInfo> _faces = new List<FaceInfo>();

        /// <summary>
        /// Each read clears the backing list and refills it with ExteriorFaces, then InteriorFaces.
        /// A list handed to the setter, or one kept from an earlier read, is therefore overwritten
        /// on the next read.
        /// </summary>
        public List<FaceInfo> Faces
        {
            get 
            {
                _faces.Clear();
                _faces.AddRange(ExteriorFaces);
                _faces.AddRange(InteriorFaces);
                return _faces;
            }
            set { _faces = value; }
        }
        public FrameVectorBase Vectors { get; set; }
        public Curve LC { get; set; }
    }
}
