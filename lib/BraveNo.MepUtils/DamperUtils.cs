using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace BraveNo.MepUtils
{
    public static class DamperUtils
    {
        /// <summary>
        /// The duct accessory types of the document.
        /// </summary>
        public static List<Element> GetDamperElementTypes(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_DuctAccessory).ToList();
        }

        /// <summary>
        /// The types with two connectors of one shape, grouped by that shape. Each type is placed
        /// once to read its connectors; the placing is rolled back.
        /// </summary>
        public static Dictionary<ConnectorProfileType, List<Element>> GroupDampersByShape(List<Element> damperTypes)
        {
            var groups = new Dictionary<ConnectorProfileType, List<Element>>();
            Document doc = damperTypes?.FirstOrDefault()?.Document;
            if (doc == null)
            {
                return groups;
            }
            Transaction transaction = null;
            SubTransaction subTransaction = null;
            if (doc.IsModifiable)
            {
                subTransaction = new SubTransaction(doc);
                subTransaction.Start();
            }
            else
            {
                transaction = new Transaction(doc, "GroupDampersByShape");
                transaction.Start();
            }
            try
            {
                foreach (FamilySymbol symbol in damperTypes.OfType<FamilySymbol>())
                {
                    if (!symbol.IsActive)
                    {
                        symbol.Activate();
                    }
                    FamilyInstance probe = doc.Create.NewFamilyInstance(XYZ.Zero, symbol, StructuralType.NonStructural);
                    List<Connector> connectors = ConnectorUtils.GetConnectors(probe);
                    if (connectors.Count == 2 && connectors[0].Shape == connectors[1].Shape)
                    {
                        if (!groups.ContainsKey(connectors[0].Shape))
                        {
                            groups[connectors[0].Shape] = new List<Element>();
                        }
                        groups[connectors[0].Shape].Add(symbol);
                    }
                }
            }
            finally
            {
                subTransaction?.RollBack();
                transaction?.RollBack();
            }
            return groups;
        }

        /// <summary>
        /// The MEP curves joined (directly or through one fitting) to an element with two
        /// connectors; empty for other elements.
        /// </summary>
        public static List<MEPCurve> GetStartAndEndMepCurvesForElementWith2Connectors(Element element)
        {
            var curves = new List<MEPCurve>();
            List<Connector> connectors = ConnectorUtils.GetConnectors(element);
            if (connectors.Count == 2)
            {
                foreach (Connector connector in connectors)
                {
                    MEPCurve curve = GetMepCurveAndIntermediateFittingForConnector(connector).OfType<MEPCurve>().FirstOrDefault();
                    if (curve != null)
                    {
                        curves.Add(curve);
                    }
                }
            }
            return curves;
        }

        /// <summary>
        /// The MEP curve joined to the connector, or the fitting between them followed by the
        /// curve; empty when neither is found.
        /// </summary>
        public static List<Element> GetMepCurveAndIntermediateFittingForConnector(Connector connector)
        {
            var elements = new List<Element>();
            foreach (Connector joined in connector.AllRefs)
            {
                if (joined.Owner is MEPCurve)
                {
                    elements.Add(joined.Owner);
                    break;
                }
                if (joined.Owner is FamilyInstance fitting && fitting.Id.IntegerValue != connector.Owner.Id.IntegerValue)
                {
                    List<Connector> others = ConnectorUtils.GetConnectors(fitting).Where(x => x.Id != joined.Id).ToList();
                    if (others.Count == 1)
                    {
                        Element curve = others[0].AllRefs.Cast<Connector>().Select(x => x.Owner).FirstOrDefault(x => x is MEPCurve);
                        if (curve != null)
                        {
                            elements.Add(fitting);
                            elements.Add(curve);
                            break;
                        }
                    }
                }
            }
            return elements;
        }
    }
}
