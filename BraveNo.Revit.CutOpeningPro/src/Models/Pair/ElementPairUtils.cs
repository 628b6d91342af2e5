/*
 * Static helpers for ElementPair objects, each joining a cutting element to the host element it
 * passes through. They map curves and vectors between linked and host coordinates, merge MEP
 * system data and elevation settings from sub-pairs, and build nested groupings. Those groupings
 * chain: GroupByHost output feeds GroupByElementCategory or GroupByCategory, whose output feeds
 * the matching insulation-thickness overload. Other helpers turn pairs into ElementInfoCS rows,
 * walk joined openings recursively, compare pairs, rotate opening instances, merge export
 * parameters, detect IFC cutting elements and reconcile pair lists after edits. Most methods
 * swallow exceptions and return an empty or partial result, null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Enums;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using DocumentUtils = BraveNo.ElementUtils.DocumentUtils;
using ParameterUtils = BraveNo.ElementUtils.ParameterUtils;
using XYZ = Autodesk.Revit.DB.XYZ;
using Curve = Autodesk.Revit.DB.Curve;
using BraveNo.Revit.CutOpeningPro.Models.Categories;
using TransformUtils = BraveNo.MepUtils.TransformUtils;
using BraveNo.Geometry;
using BraveNo.Utilities;
using BraveNo.Utilities.Comparers;
using ElementInfoCS = BraveNo.ElementExtentions.ElementInfoCS;
using ParameterInfo = BraveNo.ElementExtentions.ParameterInfo;
using DocumentInfo = BraveNo.ElementExtentions.DocumentInfo;
using Ltn = Ac.Mui.Localization;

namespace BraveNo.Revit.CutOpeningPro.Models.Pair {
	public static class ElementPairUtils {
		/// <summary>
		/// Works on a clone so the caller's curve is untouched. It first applies the cutting
		/// element's link transform, taking link coordinates into the main document. It then
		/// applies the inverse of the host's link transform, taking main coordinates into the host
		/// link. With neither side linked it returns a plain clone.
		/// </summary>
		public static Curve GetTransformeLcToHostCoordinates(ElementPair item, Curve lc) {
			Curve curveR = lc.Clone();
			if(item.CuttingElement.DocInfo?.LinkDocInst != null) {
				curveR = curveR.CreateTransformed(item.CuttingElement.DocInfo.LinkDocInst.GetTransform());
			}
			if(item.HostElement.DocInfo?.LinkDocInst != null) {
				curveR = curveR.CreateTransformed(item.HostElement.DocInfo.LinkDocInst.GetTransform().Inverse);
			}

			return curveR;
		}

		/// <summary>
		/// The pair argument is not read; the result is only a clone of the curve.
		/// </summary>
		public static Curve GetLcClone(ElementPair item, Curve lc) {
			Curve curveR = lc.Clone();

			return curveR;
		}

		/// <summary>
		/// Vector counterpart of the curve transform: it copies the input, maps it into the main
		/// document when the cutting element is linked, and then into the host instance's space
		/// when the host is linked.
		/// </summary>
		public static XYZ GetTransformeHostCoordinates(ElementPair item, XYZ vector) {
			XYZ vectorR = new XYZ(vector.X, vector.Y, vector.Z);
			if(item.CuttingElement.DocInfo?.LinkDocInst != null) {
				vectorR = item.CuttingElement.DocInfo.OfVectorInMainDocument(vectorR);
			}
			if(item.HostElement.DocInfo?.LinkDocInst != null) {
				vectorR = item.HostElement.DocInfo.OfVectorInInstance(vectorR);
			}

			return vectorR;
		}

		/// <summary>
		/// Runs three passes over the sub-pairs, for system name, system type name and system
		/// classification. Each pass collects the distinct non-blank values, sorts them with the
		/// alphanumeric comparer and writes them joined by ", " into elPair.CuttingElement. When a
		/// pass finds nothing, the existing value is kept. When something is found,
		/// elPair.CuttingElement must be non-null.
		/// </summary>
		public static void CollectMepSystemsData(List<ElementPair> openingPairs, ElementPair elPair) {
			List<string> sysNames = new List<string>();
			foreach (ElementPair subP in openingPairs) {
				// Duplicates are found by exact, case-sensitive string equality, so "Supply" and
				// "supply" are both kept.
				if (subP.CuttingElement != null && !String.IsNullOrWhiteSpace(subP.CuttingElement.SystemName) && !sysNames.Any(x => x == subP.CuttingElement.SystemName)) {
					sysNames.Add(subP.CuttingElement.SystemName);
				}
			}

			if (!CollectionUtils.IsNullOrEmptyIList(sysNames)) {
				sysNames.Sort(new AlphanumComparatorFast<string>(false));
				elPair.CuttingElement.SystemName = String.Join(", ", sysNames);
			}

			List<string> sysTypes = new List<string>();
			foreach (ElementPair subP in openingPairs) {
				if (subP.CuttingElement != null && !String.IsNullOrWhiteSpace(subP.CuttingElement.SystemTypeName) && !sysTypes.Any(x => x == subP.CuttingElement.SystemTypeName)) {
					sysTypes.Add(subP.CuttingElement.SystemTypeName);
				}
			}

			if (!CollectionUtils.IsNullOrEmptyIList(sysTypes)) {
				sysTypes.Sort(new AlphanumComparatorFast<string>(false));
				elPair.CuttingElement.SystemTypeName = String.Join(", ", sysTypes);
			}

			List<string> sysClasses = new List<string>();
			foreach (ElementPair subP in openingPairs) {
				if (subP.CuttingElement != null && !String.IsNullOrWhiteSpace(subP.CuttingElement.SystemClassification) && !sysClasses.Any(x => x == subP.CuttingElement.SystemClassification)) {
					sysClasses.Add(subP.CuttingElement.SystemClassification);
				}
			}

			if (!CollectionUtils.IsNullOrEmptyIList(sysClasses)) {
				sysClasses.Sort(new AlphanumComparatorFast<string>(false));
				elPair.CuttingElement.SystemClassification = String.Join(", ", sysClasses);
			}
		}

		/// <summary>
		/// Chooses the elevation position and system for a joined opening. A rectangular sub-pair
		/// takes priority; otherwise the most frequent combination wins. Any exception is
		/// swallowed, leaving elPair unchanged or only partly set.
		/// </summary>
		public static void DefineElevetionCalculationSystemAndTypeBySubPairs(ElementPair elPair, List<ElementPair> openingPairs) {
			try {
				if (elPair != null && !CollectionUtils.IsNullOrEmptyIList(openingPairs)) {
					//check for rectngle
					if (openingPairs.Any(x => x.CurrentElementForm == OpeningShape.Rectangle)) {
						// Find returns the first rectangular sub-pair, so its settings win over
						// any later rectangular ones.
						ElementPair rectPair = openingPairs.Find(x => x.CurrentElementForm == OpeningShape.Rectangle);
						elPair.ElevationPosition = rectPair.ElevationPosition;
						elPair.ElevationSystem = rectPair.ElevationSystem;
					} else {
						// Groups by the (position, system) combination and sorts ascending by
						// count, so Last() is the most frequent one. OrderBy is stable, so on a
						// tie the group whose first member came latest wins. For example, A,A,B
						// gives groups ordered B(1), A(2) and picks A, while A,B gives A(1), B(1)
						// and picks B.
						var openingsByElevationCalcs = openingPairs
							.GroupBy(op => new { op.ElevationPosition, op.ElevationSystem })
							.OrderBy(openingsByElevetionCalc => openingsByElevetionCalc.Count());
						elPair.ElevationPosition = openingsByElevationCalcs.Last().Key.ElevationPosition;
						elPair.ElevationSystem = openingsByElevationCalcs.Last().Key.ElevationSystem;
					}
				}
			} catch { }
		}

		/// <summary>
		/// Keys the pairs by HostElement.GUID and sorts the groups by that key. The result is null,
		/// not empty, when the input is empty. It is also null when anything throws, such as a null
		/// list, a null HostElement or a null GUID key.
		/// </summary>
		public static Dictionary<string, List<ElementPair>> GroupByHost(List<ElementPair> elementPairs) {
			Dictionary<string, List<ElementPair>> groupedPairsByHost = null;
			try {
				var openingsByHost = elementPairs
				.GroupBy(op => op.HostElement.GUID)
				.OrderBy(openingsByHostGroup => openingsByHostGroup.Key);
				// Count() enumerates the grouped query once more before ToDictionary enumerates it
				// again.
				if (openingsByHost != null && openingsByHost.Count() > 0) {
					groupedPairsByHost = openingsByHost.ToDictionary(x => x.Key, y => y.ToList());
				}
			} catch { }

			return groupedPairsByHost;
		}

		/// <summary>
		/// Inverts host→pairs into category→host→pairs, skipping null lists and pairs without a
		/// cutting element. A host key appears under every category it has pairs of. For example,
		/// host H1 with one duct and one pipe gives {Duct:{H1:[duct]}, Pipe:{H1:[pipe]}}. An
		/// exception returns whatever was built so far.
		/// </summary>
		public static Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>> GroupByElementCategory(Dictionary<string, List<ElementPair>> groupedPairsByHost) {
			var groupedByElementCategory = new Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>();
			try {
				if (groupedPairsByHost != null && groupedPairsByHost.Count > 0) {
					foreach (var groupedPairByHost in groupedPairsByHost) {
						if (groupedPairByHost.Value != null) {
							foreach (var pair in groupedPairByHost.Value) {
								if (pair.CuttingElement != null) {
									ElementCategory key = pair.CuttingElement.ElementCategory;
									// Creates the inner dictionary the first time a category is
									// seen, so the indexer below never misses.
									if (!groupedByElementCategory.ContainsKey(pair.CuttingElement.ElementCategory)) {
										groupedByElementCategory.Add(pair.CuttingElement.ElementCategory, new Dictionary<string, List<ElementPair>>());
									}

									if (!groupedByElementCategory[key].ContainsKey(groupedPairByHost.Key)) {
										groupedByElementCategory[key].Add(groupedPairByHost.Key, new List<ElementPair>());
									}

									groupedByElementCategory[key][groupedPairByHost.Key].Add(pair);
								}
							}
						}
					}
				}
			} catch { }

			return groupedByElementCategory;
		}

		/// <summary>
		/// Same inversion as GroupByElementCategory, but keyed by the cutting element's
		/// CategoryInfo. Pairs fall into the same group only as far as CategoryInfo's own equality
		/// makes two keys equal.
		/// </summary>
		public static Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>> GroupByCategory(Dictionary<string, List<ElementPair>> groupedPairsByHost) {
			var groupedByElementCategory = new Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>();
			try {
				if (groupedPairsByHost != null && groupedPairsByHost.Count > 0) {
					foreach (var groupedPairByHost in groupedPairsByHost) {
						if (groupedPairByHost.Value != null) {
							foreach (var pair in groupedPairByHost.Value) {
								if (pair.CuttingElement != null) {
									CategoryInfo key = pair.CuttingElement.Category;
									if (!groupedByElementCategory.ContainsKey(pair.CuttingElement.Category)) {
										groupedByElementCategory.Add(pair.CuttingElement.Category, new Dictionary<string, List<ElementPair>>());
									}

									if (!groupedByElementCategory[key].ContainsKey(groupedPairByHost.Key)) {
										groupedByElementCategory[key].Add(groupedPairByHost.Key, new List<ElementPair>());
									}

									groupedByElementCategory[key][groupedPairByHost.Key].Add(pair);
								}
							}
						}
					}
				}
			} catch { }

			return groupedByElementCategory;
		}

		/// <summary>
		/// Adds an outer insulation-thickness level above category and host. Each pair is filed
		/// under its configured thickness. A pair with zero thickness borrows the smallest non-zero
		/// thickness found among pairs of the same host and category. For example, thicknesses 0,
		/// 0.1 and 0.05 give keys 0.05 (two pairs) and 0.1. JoinerySettings must be non-null on
		/// every pair checked; an exception returns the partial result.
		/// </summary>
		public static Dictionary<double, Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>> GroupByInsulationThincnessElementCategoryAndHost(Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>> groupedByElementCatgoryAndHost) {
			var groupedByInsulationThicknes = new Dictionary<double, Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>>();
			try {
				if (groupedByElementCatgoryAndHost != null && groupedByElementCatgoryAndHost.Count > 0) {
					foreach (var byEC in groupedByElementCatgoryAndHost) {
						if (byEC.Value != null) {
							foreach(var byHost in byEC.Value) {

								if(byHost.Value != null) {
									foreach(var item in byHost.Value) {
									if (item.CuttingElement != null) {
											double insulationThicness = item.JoinerySettings.InsulationThicknessByConfig;
											// Only zero-thickness pairs are reassigned, and only
											// when a thicker pair shares the list. Otherwise the
											// pair stays under key 0.
											if (DoubleUtilities.IsDoublesEqual(insulationThicness, 0) && byHost.Value.Any(x => x != null && x.JoinerySettings.InsulationThicknessByConfig > insulationThicness)) {
												//assign insulation thicness for opeings inside pipe insultation
												insulationThicness = byHost.Value.Where(x => x != null && x.JoinerySettings.InsulationThicknessByConfig > insulationThicness && !DoubleUtilities.IsDoublesEqual(insulationThicness, x.JoinerySettings.InsulationThicknessByConfig)).Select(x => x.JoinerySettings.InsulationThicknessByConfig).OrderBy(x => x).FirstOrDefault();

											}

											// Keys are matched with the double tolerance rather
											// than by exact dictionary lookup. Nearly equal
											// thicknesses therefore share the first key added, and
											// a new key is added only when no near key exists.
											if (!groupedByInsulationThicknes.Keys.Any(x => DoubleUtilities.IsDoublesEqual(x, insulationThicness))) {
												groupedByInsulationThicknes.Add(insulationThicness, new Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>());
											}

											// Scans every key because lookup is by tolerance. The
											// pair is added under each key that IsDoublesEqual
											// accepts.
											foreach (var byInsulationThicness in groupedByInsulationThicknes) {
												if (DoubleUtilities.IsDoublesEqual(byInsulationThicness.Key, insulationThicness)) {
													// The check uses byEC.Key but the insert uses the
													// pair's own category. These match when the input
													// was built by GroupByElementCategory, since every
													// pair there sits under its own category.
													if (!byInsulationThicness.Value.ContainsKey(byEC.Key)) {
														byInsulationThicness.Value.Add(item.CuttingElement.ElementCategory, new Dictionary<string, List<ElementPair>>());
													}

													if (!byInsulationThicness.Value[byEC.Key].ContainsKey(byHost.Key)) {
														byInsulationThicness.Value[byEC.Key].Add(byHost.Key, new List<ElementPair>());
													}

													byInsulationThicness.Value[byEC.Key][byHost.Key].Add(item);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			} catch { }

			return groupedByInsulationThicknes;
		}

		/// <summary>
		/// CategoryInfo overload of the insulation grouping, with the same zero-thickness borrowing
		/// and tolerance key matching.
		/// </summary>
		public static Dictionary<double, Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>> GroupByInsulationThincnessElementCategoryAndHost(Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>> groupedByElementCatgoryAndHost) {
			var groupedByInsulationThicknes = new Dictionary<double, Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>>();
			try {
				if (groupedByElementCatgoryAndHost != null && groupedByElementCatgoryAndHost.Count > 0) {
					foreach (var byEC in groupedByElementCatgoryAndHost) {
						if (byEC.Value != null) {
							foreach (var byHost in byEC.Value) {

								if (byHost.Value != null) {
									foreach (var item in byHost.Value) {
										if (item.CuttingElement != null) {
											double insulationThicness = item.JoinerySettings.InsulationThicknessByConfig;
											if (DoubleUtilities.IsDoublesEqual(insulationThicness, 0) && byHost.Value.Any(x => x != null && x.JoinerySettings.InsulationThicknessByConfig > insulationThicness)) {
												//assign insulation thicness for opeings inside pipe insultation
												insulationThicness = byHost.Value.Where(x => x != null && x.JoinerySettings.InsulationThicknessByConfig > insulationThicness && !DoubleUtilities.IsDoublesEqual(insulationThicness, x.JoinerySettings.InsulationThicknessByConfig)).Select(x => x.JoinerySettings.InsulationThicknessByConfig).OrderBy(x => x).FirstOrDefault();

											}

											if (!groupedByInsulationThicknes.Keys.Any(x => DoubleUtilities.IsDoublesEqual(x, insulationThicness))) {
												groupedByInsulationThicknes.Add(insulationThicness, new Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>());
											}

											foreach (var byInsulationThicness in groupedByInsulationThicknes) {
												if (DoubleUtilities.IsDoublesEqual(byInsulationThicness.Key, insulationThicness)) {
													// As in the ElementCategory overload, the key
													// checked is byEC.Key while the key inserted is the
													// pair's own Category. Input from GroupByCategory
													// keeps these equal.
													if (!byInsulationThicness.Value.ContainsKey(byEC.Key)) {
														byInsulationThicness.Value.Add(item.CuttingElement.Category, new Dictionary<string, List<ElementPair>>());
													}

													if (!byInsulationThicness.Value[byEC.Key].ContainsKey(byHost.Key)) {
														byInsulationThicness.Value[byEC.Key].Add(byHost.Key, new List<ElementPair>());
													}

													byInsulationThicness.Value[byEC.Key][byHost.Key].Add(item);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			} catch { }

			return groupedByInsulationThicknes;
		}

		/// <summary>
		/// Converts ElementPair list to ElementInfoCS list
		/// </summary>
		/// <param name="elementPairs"></param>
		/// <returns></returns>
		public static List<ElementInfoCS> ConvertElementPairsToElementInfoCSList(this List<ElementPair> elementPairs, Document currentDoc) {
			// Adds up to two rows per pair, host first and then cutting element. A failure on one
			// row only drops that row. A null or empty input returns an empty list.
			List<ElementInfoCS> elementsInfos = new List<ElementInfoCS>();
			try {
				if (!CollectionUtils.IsNullOrEmpty(elementPairs)) {
					foreach (var p in elementPairs) {
						if (p != null) {
							if (p.HostElement != null) {
								try {
									ElementInfoCS eInfo = GetPairsHostElementInfo(p);
									if (eInfo != null) {
										try {
											if (currentDoc != null && eInfo.Element != null) {
												// Rows whose element is linked into currentDoc, and
												// not native to it, are flagged ReadOnly. A failure
												// in this check leaves the row editable but still
												// adds it.
												if (DocumentUtils.IsElementLinked(eInfo.Element, currentDoc)) {
													eInfo.ReadOnly = true;
												}
											}
										} catch { }
										elementsInfos.Add(eInfo);
									}
								} catch { }
							}
							if (p.CuttingElement != null) {
								try {
									ElementInfoCS eInfo = GetPairsCuttingElementInfo(p);
									if (eInfo != null) {

										try {
											if (currentDoc != null && eInfo.Element != null) {
												if (DocumentUtils.IsElementLinked(eInfo.Element, currentDoc)) {
													eInfo.ReadOnly = true;
												}
											}
										} catch { }
										elementsInfos.Add(eInfo);
									}
								} catch { }
							}
						}
					}
				}
			} catch { }

			return elementsInfos;
		}

		/// <summary>
		/// Gets readonly informations for ElementPair.HostElement
		/// </summary>
		/// <param name="pair"></param>
		/// <returns></returns>
		public static ElementInfoCS GetPairsHostElementInfo(this ElementPair pair) {
			// When the host has no Revit element, an uninitialised ElementInfoCS is still
			// returned, carrying the pair as AdditionalData and the host as AdditionalElement. It
			// returns null only when HostElement is null or construction throws.
			if (pair.HostElement != null) {
				try {
					var eInfo = new ElementInfoCS();
					if (pair.HostElement.oElement != null) {
						eInfo.Init(pair.HostElement.oElement, null, true);
					}

					eInfo.AdditionalData = pair;
					eInfo.AdditionalElement = pair.HostElement;
					return eInfo;
				} catch { }
			}
			return null;
		}

		/// <summary>
		/// Gets readonly informations for ElementPair.CuttingElement
		/// </summary>
		/// <param name="pair"></param>
		/// <returns></returns>
		public static ElementInfoCS GetPairsCuttingElementInfo(this ElementPair pair) {
			// Prefers the pair's own element and falls back to the cutting element's Revit
			// element. With neither, an uninitialised info with the pair and cutting element
			// attached is returned.
			if (pair.CuttingElement != null) {
				try {
					var eInfo = new ElementInfoCS();
					if (pair.oElement != null) {
						eInfo.Init(pair.oElement, null, true);
					} else if (pair.CuttingElement.oElement != null) {
						eInfo.Init(pair.CuttingElement.oElement, null, true);
					}
					eInfo.AdditionalData = pair;
					eInfo.AdditionalElement = pair.CuttingElement;
					return eInfo;
				} catch { }
			}
			return null;
		}

		/// <summary>
		/// Checks is current oElementPair part of joined opening
		/// </summary>
		/// <param name="elPair"></param>
		/// <returns></returns>
		public static bool IsOpeningJoined(ElementPair elPair) {
			// A pair counts as joined when it has at least one sub-pair. A null elPair throws
			// inside the try and yields false.
			try {
				return !CollectionUtils.IsNullOrEmpty(elPair.SubElementPairs);
			} catch { }
			return false;
		}

		/// <summary>
		/// Gets lowest level openings. 
		/// Joined opening can contains another joined openings, this function leads you to lowest level openings
		/// </summary>
		/// <param name="elementPair"></param>
		/// <returns></returns>
		public static List<ElementPair> GetLowestLevelOpenings(ElementPair elementPair) {
			// Collects the leaves depth-first in sub-pair order. A pair without sub-pairs returns
			// a list holding only itself, and a null argument returns a one-element list holding
			// null.
			List<ElementPair> results = new List<ElementPair>();
			try {
				GetLowestLevel(elementPair, ref results);
			} catch { }
			return results;
		}

		/// <summary>
		/// Gets lowest level openings. 
		/// Joined opening can contains another joined openings, this function leads you to lowest level openings
		/// </summary>
		/// <param name="elementPair"></param>
		/// <param name="lowestLevelOpenings"></param>
		public static void GetLowestLevel(ElementPair elementPair, ref List<ElementPair> lowestLevelOpenings) {
			// Recurses through nested joins. For example, J{A, J2{B, C}} yields [A, B, C].
			if (IsOpeningJoined(elementPair)) {
				foreach (var subP in elementPair.SubElementPairs) {
					GetLowestLevel(subP, ref lowestLevelOpenings);
				}
			} else {
				lowestLevelOpenings.Add(elementPair);
			}
		}

		/// <summary>
		/// Checks is equal
		/// </summary>
		/// <param name="xmlOpening"></param>
		/// <param name="rvtOpening"></param>
		/// <returns></returns>
		public static bool IsEqual(ElementPair xmlOpening, ElementPair rvtOpening) {
			// First test: same cutting category name, cut category name and host Id. GUIDs then
			// refine the match: cutting and host GUIDs are compared case-insensitively, and only
			// when both sides are non-blank. A blank GUID on either side does not fail the match.
			try {
				if (xmlOpening != null && rvtOpening != null) {
					// The host Id condition is written twice; it is a single test of host Id
					// equality.
					if (xmlOpening.CuttingElement.Category.Name == rvtOpening.CuttingElement.Category.Name
						&& xmlOpening.CuttingElement.CutCategoryName == rvtOpening.CuttingElement.CutCategoryName
						&& xmlOpening.HostElement.Id == rvtOpening.HostElement.Id
						&& xmlOpening.HostElement.Id == rvtOpening.HostElement.Id) {
						if (!String.IsNullOrWhiteSpace(xmlOpening.CuttingElement.GUID)) {
							if (!String.IsNullOrWhiteSpace(rvtOpening.CuttingElement.GUID)) {
								if (xmlOpening.CuttingElement.GUID.ToLower() != rvtOpening.CuttingElement.GUID.ToLower()) {
									return false;
								}
							} else if (!String.IsNullOrWhiteSpace(rvtOpening.CuttingElement.GUID) && xmlOpening.CuttingElement.GUID.ToLower() != rvtOpening.CuttingElement.GUID.ToLower()) {
								return false;
							}
						}

						if (!string.IsNullOrWhiteSpace(xmlOpening.HostElement.GUID)) {
							if (!String.IsNullOrWhiteSpace(rvtOpening.HostElement.GUID)) {
								if (xmlOpening.HostElement.GUID.ToLower() != rvtOpening.HostElement.GUID.ToLower()) {
									return false;
								}
							} else if (!String.IsNullOrWhiteSpace(rvtOpening.HostElement.GUID) && xmlOpening.HostElement.GUID.ToLower() != rvtOpening.HostElement.GUID.ToLower()) {
								return false;
							}
						}

						return true;
					} else if (xmlOpening.CuttingElement.IsIFCElement && !string.IsNullOrWhiteSpace(xmlOpening.CuttingElement.IFC_GUID) && xmlOpening.CuttingElement.IFC_GUID == rvtOpening.CuttingElement.IFC_GUID
						&& xmlOpening.HostElement.Id == rvtOpening.HostElement.Id) {
						return true;
					}
				}
			} catch { }

			return false;
		}

		/// <summary>
		/// Checks is pair equal or pair is part of joining
		/// </summary>
		/// <param name="xmlOpening"></param>
		/// <param name="rvtOpening"></param>
		/// <returns></returns>
		public static bool IsEqualOrSubOpening(ElementPair xmlOpening, ElementPair rvtOpening) {
			// Matches rvtOpening itself or any sub-pair at any depth below it. Only the Revit side
			// is descended; xmlOpening is always compared as a whole.
			try {
				if (IsEqual(xmlOpening, rvtOpening)) {
					return true;
				}
				if (rvtOpening.SubElementPairs != null && rvtOpening.SubElementPairs.Count > 0) {
					foreach (var subP in rvtOpening.SubElementPairs) {
						if (IsEqualOrSubOpening(xmlOpening, subP)) {
							return true;
						}
					}
				}
			} catch { }
			return false;
		}

		/// <summary>
		/// Checks is lowest level oElementPair equal
		/// </summary>
		/// <param name="xmlOpening"></param>
		/// <param name="rvtOpening"></param>
		/// <returns></returns>
		public static bool IsEqualSubOpening(ElementPair xmlOpening, ElementPair rvtOpening) {
			// Same search as IsEqualOrSubOpening, except that rvtOpening itself is never compared.
			// Only its sub-pairs and their descendants are.
			try {
				if (xmlOpening != null && rvtOpening != null && rvtOpening.SubElementPairs != null && rvtOpening.SubElementPairs.Count > 0) {
					foreach (var subP in rvtOpening.SubElementPairs) {
						if (IsEqualOrSubOpening(xmlOpening, subP)) {
							return true;
						}
					}
				}
			} catch { }
			return false;
		}

		/// <summary>
		/// Correcting rotation for Openings positioned only with Length on Y axis
		/// </summary>
		/// <param name="oElementPair"></param>
		public static void CorrectRotationForOpeningIfNeeded(ElementPair oElementPair) {
			// Only pairs with a width or height vector are rotated. The pair's element must be a
			// FamilyInstance with a point location; otherwise the cast throws and nothing happens.
			// The change edits the document, so it needs an open transaction.
			try {
				if (oElementPair.WidthVector != null || oElementPair.HeightVector != null) {
					FamilyInstance famInst = (FamilyInstance)oElementPair.oElement;
					XYZ p1 = (famInst.Location as LocationPoint).Point;
					XYZ facingOr = famInst.HandOrientation;
					XYZ facingOr2 = famInst.FacingOrientation;
					// The rotation axis direction is the cross product of facing and hand
					// orientation.
					XYZ normal = facingOr2.CrossProduct(facingOr);
					// A bound line needs two distinct points, so the second point is set 3
					// internal units along the normal.
					XYZ p2 = normal * 3 + p1;
					try {
						var copPlane = PlaneUtils.NewPlane(normal.Normalize(), p1);
					} catch { }
					double angle = 0;

					bool hasAngle = false;
					// When a width vector is set, the angle is measured around the normal from
					// HandOrientation to the reversed width vector. When only a height vector is
					// set, it is measured from FacingOrientation to the reversed height vector.
					// AngleOnPlaneTo gives a value in [0, 2π).
					if (oElementPair.WidthVector != null) {
						if (!hasAngle) {
							angle = facingOr.AngleOnPlaneTo(oElementPair.WidthVector.GetXYZ().Normalize().Negate(), normal);
							hasAngle = true;
						}
					} else if (oElementPair.HeightVector != null) {
						if (!hasAngle) {
							angle = facingOr2.AngleOnPlaneTo(oElementPair.HeightVector.GetXYZ().Normalize().Negate(), normal);
							hasAngle = true;
						}
					}

					Line axis = LineUtils.NewLineBound(p1, p2); ;
					ElementTransformUtils.RotateElement(famInst.Document, famInst.Id, axis, angle);
					// Regenerates so later reads of location and orientation reflect the rotation.
					famInst.Document.Regenerate();
				}
			} catch { }
		}

		/// <summary>
		/// Extracts common parameters values from different pairs
		/// </summary>
		/// <param name="pairs"></param>
		/// <returns></returns>
		public static List<ParameterInfo> GetCommonExportParameters(List<ElementPair> pairs) {
			// Merges export parameters across the cutting elements by name. The first occurrence
			// fills a new ParameterInfo via ClonePi. A later differing value turns string or None
			// storage into the localized "various" caption, and any other storage into an empty
			// string. For example, Mark values A, A, B end as "various". Once changed, the entry
			// stays so unless a later value equals the new text.
			List<ParameterInfo> cParams = new List<ParameterInfo>();
			try {
				if (!BraveNo.Utilities.CollectionUtils.IsNullOrEmpty(pairs)) {
					foreach (var p in pairs) {
						if (p != null && p.CuttingElement != null && !BraveNo.Utilities.CollectionUtils.IsNullOrEmpty(p.CuttingElement.ExportParameters)) {
							foreach (var curPi in p.CuttingElement.ExportParameters) {
								if (curPi != null) {
									string piName = ParameterInfo.GetParameterInfoName(curPi);
									if (!cParams.Any(x => x.Name == piName)) {
										ParameterInfo newPi = new ParameterInfo();
										curPi.ClonePi(newPi);
										cParams.Add(newPi);
									} else {
										ParameterInfo pi = cParams.Find(x => x.Name == piName);
										if (pi != null && pi.Value != curPi.Value) {
											switch (pi.StorageType) {
												case StorageType.None:
													pi.Value = Ltn.GetString("globalCaptionVarious");
													break;
												case StorageType.String:
													pi.Value = Ltn.GetString("globalCaptionVarious");
													break;
												default:
													pi.Value = string.Empty;
													break;
											}
										}
									}
								}
							}
						}
					}
				}
			} catch { }

			return cParams;
		}

		/// <summary>
		/// Three outcomes. If the element has an IFC_GUID parameter, is a FamilyInstance or
		/// DirectShape in the predefined cutting categories, and insert data is found, the cutting
		/// element is marked IFC and false is returned. If insert data is null, the IFC fields are
		/// cleared and true is returned. In every other case the IFC fields are cleared and false
		/// is returned.
		/// </summary>
		public static bool IsElementIFCElement(Element el, ElementPair oElementPair) {
			bool isValidElement = false;
			try {
				//main test for IFC needs to check of IfcElementGUID value
				if (ParameterUtils.GetParameter(el, BuiltInParameter.IFC_GUID) != null) {
					//now we check another conditions
					if ((el is FamilyInstance || el is DirectShape)
						&& GlobalParametersOpenings.PredefinedCategoriesCutting.Contains(el.Category.Id.IntegerValue)) {
						// Category Id values of built-in categories are the BuiltInCategory enum
						// values, so the cast is direct.
						BuiltInCategory currentBuiltInCat = (BuiltInCategory)el.Category.Id.IntegerValue;
						var eData = BraveNo.Revit.Extentions.IFC.IfcGeometry.GetInsertElementData(el, currentBuiltInCat, false, true);
						if (eData != null) {
							oElementPair.CuttingElement.IsIFCElement = true;
							oElementPair.CuttingElement.IFCElementData = eData;
							oElementPair.CuttingElement.IFC_GUID = ParameterUtils.GetParameterValueString(el, BuiltInParameter.IFC_GUID);
							// Id is overwritten with the IFC element's own Id only on this path.
							oElementPair.CuttingElement.Id = el.Id.IntegerValue;
							return isValidElement;
						} else {
							isValidElement = true;
						}
					}
				}
				oElementPair.CuttingElement.IsIFCElement = false;
				oElementPair.CuttingElement.IFCElementData = null;
			} catch { }

			return isValidElement;
		}

		/// <summary>
		/// Fills insulation thiccness information into current element pair
		/// </summary>
		/// <param name="elementPair"></param>
		/// <param name="oElement"></param>
		public static void FillInsulationThicness(ElementPair elementPair, Element oElement) {
			// Writes into the pair's cutting element, which must be non-null; the overload below
			// takes the cutting element directly.
			elementPair.CuttingElement.InsulationThickness = BraveNo.MepUtils.MepCurveUtils.GetInsullationThickness(oElement);
		}

		/// <summary>
		///  Fills insulation thiccness information into current element pair
		/// </summary>
		/// <param name="cuttingElement"></param>
		/// <param name="oElement"></param>
		public static void FillInsulationThicness(CuttingElement cuttingElement, Element oElement) {
			cuttingElement.InsulationThickness = BraveNo.MepUtils.MepCurveUtils.GetInsullationThickness(oElement);
		}

		/// <summary>
		/// The IFC branch needs IFCElementData, which IsElementIFCElement sets. A rectangular IFC
		/// shape maps to Rectangle and every other shape to Round. In both branches
		/// CurrentElementForm is reset to the newly computed ElementForm, dropping any earlier
		/// override.
		/// </summary>
		public static void FillDimmensionsAndElementForm(ElementPair oElementPair) {
			if (!oElementPair.CuttingElement.IsIFCElement) {
				oElementPair.Dimentions = DimensionsInfo.GetDimmensions(oElementPair.CuttingElement);
				oElementPair.ElementForm = GlobalParametersOpenings.GetMepCurveOpeningShape(oElementPair.CuttingElement.oElement);
				oElementPair.CurrentElementForm = oElementPair.ElementForm;
			} else {
				oElementPair.ElementForm = oElementPair.CuttingElement.IFCElementData.Shape == BraveNo.Revit.Extentions.Common.StorageClasses.Shape.rectangular ? OpeningShape.Rectangle : OpeningShape.Round;
				oElementPair.CurrentElementForm = oElementPair.ElementForm;
				oElementPair.Dimentions = DimensionsInfo.InitDimentions(oElementPair.CuttingElement.IFCElementData);
			}
		}

		/// <summary>
		/// Updates pairs list with new content
		/// </summary>
		/// <param name="elementPairs"></param>
		/// <param name="existingPairs"></param>
		public static void UpdateElementPairEntries(List<ElementPair> elementPairs, ref List<ElementPair> existingPairs) {
			// With a null target, existingPairs becomes the incoming list itself, not a copy.
			// Otherwise Delete entries are removed by PairGuid. None entries replace a match or
			// are appended, and then every existing pair equal to one of their sub-pairs is
			// removed. Other states are ignored. PairGuid must be non-null on both sides, or
			// ToLower throws out of this method.
			if (!CollectionUtils.IsNullOrEmpty(elementPairs)) {
				if (existingPairs == null) {
					existingPairs = elementPairs;
				} else {
					foreach (var pair in elementPairs) {
						if (pair.PairStateType == ElementChangeType.Delete) {
							// PairGuid is compared case-insensitively through ToLower, and every
							// matching copy is removed.
							existingPairs.RemoveAll(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
						} else {
							if (pair.PairStateType == ElementChangeType.None) {
								int index = existingPairs.FindIndex(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
								if (index > -1) {
									existingPairs[index] = pair;
								} else {
									existingPairs.Add(pair);
								}

								//removing owner pair itself
								if (!CollectionUtils.IsNullOrEmpty(pair.SubElementPairs)) {
									// Removes the separate entries of openings now merged into
									// this joined pair, using IsEqual against each sub-pair.
									existingPairs.RemoveAll(x => pair.SubElementPairs.Any(subP => IsEqual(x, subP)));
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks list of ElementPairs for valid/invalid (not exists)
		/// </summary>
		/// <param name="elementPairsForCheck"></param>
		/// <param name="markAsAdd"></param>
		/// <returns></returns>
		public static List<ElementPair> CheckPairsForInvalidAfterTransactionCommit(this List<ElementPair> elementPairsForCheck, bool markAsAdd = false) {
			// Returns the pairs marked Delete plus those whose element is present with a valid Id.
			// With markAsAdd, pairs without an element that are not marked Delete are set to Add.
			// Pairs whose element access throws are set to Add in the catch.
			List<ElementPair> invalids = new List<ElementPair>();
			if (!CollectionUtils.IsNullOrEmptyIList(elementPairsForCheck)) {
				foreach (var pair in elementPairsForCheck) {
					try {
						if (pair != null) {
							if (pair.PairStateType == ElementChangeType.Delete || (pair.oElement != null && pair.oElement.Id != ElementId.InvalidElementId)) {
								invalids.Add(pair);
								continue;
							}
						}

						if (markAsAdd) {
							if (pair?.oElement == null) {
								if (pair?.PairStateType != ElementChangeType.Delete) {
									pair.PairStateType = ElementChangeType.Add;
								}
							}
						}
					} catch {
						if (markAsAdd && pair.PairStateType != ElementChangeType.Delete) {
							pair.PairStateType = ElementChangeType.Add;
						}
					}
				}
			}
			return invalids;
		}

		/// <summary>
		/// Checks element for IfcElement
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public static bool IsIfcElement(this Element e) {
			// True for a FamilyInstance or DirectShape with a non-blank IFC_GUID value. It is also
			// true for any DirectShape that merely has the IFC_GUID parameter, even when its value
			// is blank.
			try {
				if (e is FamilyInstance || e is DirectShape) {
					if (!string.IsNullOrWhiteSpace(ParameterUtils.GetParameterValueString(e, BuiltInParameter.IFC_GUID))) {
						return true;
					}
				}
				if (e is DirectShape) {
					if (ParameterUtils.GetParameter(e, BuiltInParameter.IFC_GUID) != null) {
						return true;
					}
				}
			} catch (Exception) { }
			return false;
		}

		/// <summary>
		/// Checks element for IfcElement
		/// </summary>
		/// <param name="pair"></param>
		public static void SetIsIfcElement(ElementPair pair) {
			// Copies the IFC_GUID value and the IsIfcElement result onto the cutting element.
			// Nothing changes when the pair, its cutting element or that element's Revit element
			// is null.
			try {

				if (pair?.CuttingElement?.oElement != null) {
					pair.CuttingElement.IFC_GUID = ParameterUtils.GetParameterValueString(pair?.CuttingElement?.oElement, BuiltInParameter.IFC_GUID);
					pair.CuttingElement.IsIFCElement = IsIfcElement(pair?.CuttingElement?.oElement);
				}
			} catch { }
		}
	}
}
