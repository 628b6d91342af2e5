// Stand-in for the host's API (Revit): element collectors and the filters and rules they apply.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>Collects the document's elements (in id order) that pass every filter applied.</summary>
    public partial class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private readonly Document document;
        private readonly IEnumerable<Element> source;
        private readonly List<Func<Element, bool>> filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document)
        {
            this.document = document;
            source = document.elements.Values;
        }

        /// <summary>The elements seen in the view: every element that is not a type or a view.</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            filters.Add(e => !(e is ElementType) && !(e is View) && !(e is Family));
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            this.document = document;
            var ids = new HashSet<ElementId>(elementIds);
            source = document.elements.Values.Where(e => ids.Contains(e.Id));
        }

        private FilteredElementCollector Add(Func<Element, bool> filter)
        {
            filters.Add(filter);
            return this;
        }

        public FilteredElementCollector OfClass(Type type) => Add(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Add(e => e.BuiltInCategory == category);
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => Add(e => (int)e.BuiltInCategory == categoryId.IntegerValue);
        public FilteredElementCollector WhereElementIsElementType() => Add(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Add(e => !(e is ElementType));
        public FilteredElementCollector WherePasses(ElementFilter filter) => Add(filter.PassesElement);
        public FilteredElementCollector Excluding(ICollection<ElementId> elementIds) => Add(e => !elementIds.Contains(e.Id));

        private IEnumerable<Element> Matching() => source.ToList().Where(e => filters.All(f => f(e)));

        public IList<Element> ToElements() => Matching().ToList();
        public ICollection<ElementId> ToElementIds() => Matching().Select(e => e.Id).ToList();
        public Element FirstElement() => Matching().FirstOrDefault();
        public ElementId FirstElementId() => FirstElement()?.Id;
        public int GetElementCount() => Matching().Count();

        public IEnumerator<Element> GetEnumerator() => Matching().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public abstract partial class ElementFilter : IDisposable
    {
        public bool Inverted { get; protected set; }

        internal abstract bool Matches(Element element);

        public bool PassesFilter(Element element) => PassesElement(element);

        internal bool PassesElement(Element element) => Matches(element) != Inverted;

        public void Dispose() { }
    }

    public abstract partial class ElementQuickFilter : ElementFilter { }

    public abstract partial class ElementSlowFilter : ElementFilter { }

    public abstract partial class ElementLogicalFilter : ElementFilter
    {
        protected readonly List<ElementFilter> filters;

        protected ElementLogicalFilter(IEnumerable<ElementFilter> filters) { this.filters = filters.ToList(); }

        public IList<ElementFilter> GetFilters() => filters.ToList();
    }

    public partial class LogicalAndFilter : ElementLogicalFilter
    {
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) : base(new[] { filter1, filter2 }) { }
        public LogicalAndFilter(IList<ElementFilter> filters) : base(filters) { }

        internal override bool Matches(Element element) => filters.All(f => f.PassesElement(element));
    }

    public partial class LogicalOrFilter : ElementLogicalFilter
    {
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : base(new[] { filter1, filter2 }) { }
        public LogicalOrFilter(IList<ElementFilter> filters) : base(filters) { }

        internal override bool Matches(Element element) => filters.Any(f => f.PassesElement(element));
    }

    public partial class ElementCategoryFilter : ElementQuickFilter
    {
        private readonly int categoryId;

        public ElementCategoryFilter(BuiltInCategory category) : this(category, false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) { categoryId = (int)category; Inverted = inverted; }
        public ElementCategoryFilter(ElementId categoryId) { this.categoryId = categoryId.IntegerValue; }

        internal override bool Matches(Element element) => (int)element.BuiltInCategory == categoryId;
    }

    public partial class ElementMulticategoryFilter : ElementQuickFilter
    {
        private readonly HashSet<int> categoryIds;

        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) : this(categories, false) { }
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted)
        {
            categoryIds = new HashSet<int>(categories.Select(c => (int)c));
            Inverted = inverted;
        }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds) { this.categoryIds = new HashSet<int>(categoryIds.Select(c => c.IntegerValue)); }

        internal override bool Matches(Element element) => categoryIds.Contains((int)element.BuiltInCategory);
    }

    public partial class ElementClassFilter : ElementQuickFilter
    {
        private readonly Type type;

        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted) { this.type = type; Inverted = inverted; }

        internal override bool Matches(Element element) => type.IsInstanceOfType(element);
    }

    public partial class ElementIsElementTypeFilter : ElementQuickFilter
    {
        public ElementIsElementTypeFilter() { }
        /// <summary>inverted: pass the elements that are not types.</summary>
        public ElementIsElementTypeFilter(bool inverted) { Inverted = inverted; }

        internal override bool Matches(Element element) => element is ElementType;
    }

    public partial class ElementIdSetFilter : ElementQuickFilter
    {
        private readonly HashSet<ElementId> ids;

        public ElementIdSetFilter(ICollection<ElementId> ids) { this.ids = new HashSet<ElementId>(ids); }

        internal override bool Matches(Element element) => ids.Contains(element.Id);
    }

    /// <summary>Elements whose box meets the outline.</summary>
    public partial class BoundingBoxIntersectsFilter : ElementQuickFilter
    {
        private readonly Outline outline;
        private readonly double tolerance;

        public BoundingBoxIntersectsFilter(Outline outline) : this(outline, 0) { }
        public BoundingBoxIntersectsFilter(Outline outline, bool inverted) : this(outline, 0) { Inverted = inverted; }
        public BoundingBoxIntersectsFilter(Outline outline, double tolerance) { this.outline = outline; this.tolerance = tolerance; }

        internal override bool Matches(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            return box != null && box.ToOutline().Intersects(outline, tolerance);
        }
    }

    /// <summary>Elements whose box holds the point.</summary>
    public partial class BoundingBoxContainsPointFilter : ElementQuickFilter
    {
        private readonly XYZ point;
        private readonly double tolerance;

        public BoundingBoxContainsPointFilter(XYZ point) : this(point, 0) { }
        public BoundingBoxContainsPointFilter(XYZ point, double tolerance) { this.point = point; this.tolerance = tolerance; }
        public BoundingBoxContainsPointFilter(XYZ point, bool inverted) : this(point, 0) { Inverted = inverted; }

        internal override bool Matches(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            return box != null && box.ToOutline().Contains(point, tolerance);
        }
    }

    public partial class ElementParameterFilter : ElementSlowFilter
    {
        private readonly List<FilterRule> rules;

        public ElementParameterFilter(FilterRule rule) : this(rule, false) { }
        public ElementParameterFilter(FilterRule rule, bool inverted) { rules = new List<FilterRule> { rule }; Inverted = inverted; }
        public ElementParameterFilter(IList<FilterRule> rules) { this.rules = rules.ToList(); }

        internal override bool Matches(Element element) => rules.All(r => r.ElementPasses(element));
    }

    public abstract partial class FilterRule
    {
        internal abstract bool ElementPasses(Element element);
    }

    public partial class FilterInverseRule : FilterRule
    {
        private readonly FilterRule inner;

        public FilterInverseRule(FilterRule rule) { inner = rule; }

        public FilterRule GetInnerRule() => inner;

        internal override bool ElementPasses(Element element) => !inner.ElementPasses(element);
    }

    public abstract partial class FilterableValueProvider
    {
        internal abstract Parameter ParameterOf(Element element);
    }

    /// <summary>Gives a rule the element's parameter of the id (built-in or project parameter).</summary>
    public partial class ParameterValueProvider : FilterableValueProvider
    {
        public ParameterValueProvider(ElementId parameter) { Parameter = parameter; }

        public ElementId Parameter { get; set; }

        internal override Parameter ParameterOf(Element element)
        {
            if (Parameter.IntegerValue < 0) return element.get_Parameter((BuiltInParameter)Parameter.IntegerValue);
            return element.parameters.FirstOrDefault(p => p.Id == Parameter);
        }
    }

    public abstract partial class FilterStringRuleEvaluator
    {
        internal abstract bool Evaluate(string value, string ruleValue, bool caseSensitive);
    }

    public partial class FilterStringEquals : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string value, string ruleValue, bool caseSensitive) =>
            string.Equals(value, ruleValue, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }

    public partial class FilterStringRule : FilterRule
    {
        private readonly FilterableValueProvider provider;
        private readonly FilterStringRuleEvaluator evaluator;
        private readonly string ruleString;
        private readonly bool caseSensitive;

        public FilterStringRule(FilterableValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive)
        {
            provider = valueProvider; this.evaluator = evaluator; this.ruleString = ruleString; this.caseSensitive = caseSensitive;
        }

        public string RuleString => ruleString;

        internal override bool ElementPasses(Element element)
        {
            Parameter parameter = provider.ParameterOf(element);
            if (parameter == null || parameter.StorageType != StorageType.String) return false;
            return evaluator.Evaluate(parameter.AsString() ?? "", ruleString, caseSensitive);
        }
    }

    /// <summary>A rule comparing a number or element id parameter with a value.</summary>
    public partial class FilterValueRule : FilterRule
    {
        private readonly FilterableValueProvider provider;
        private readonly Func<int, bool> test;
        private readonly object value;
        private readonly double epsilon;

        internal FilterValueRule(FilterableValueProvider provider, object value, double epsilon, Func<int, bool> test)
        {
            this.provider = provider; this.value = value; this.epsilon = epsilon; this.test = test;
        }

        internal override bool ElementPasses(Element element)
        {
            Parameter parameter = provider.ParameterOf(element);
            if (parameter == null) return false;
            switch (parameter.StorageType)
            {
                case StorageType.ElementId:
                    return test(parameter.AsElementId().IntegerValue.CompareTo(value is ElementId id ? id.IntegerValue : Convert.ToInt32(value)));
                case StorageType.Integer: return test(parameter.AsInteger().CompareTo(Convert.ToInt32(value is ElementId i ? i.IntegerValue : value)));
                case StorageType.Double:
                    double difference = parameter.AsDouble() - Convert.ToDouble(value);
                    return test(Math.Abs(difference) <= epsilon ? 0 : Math.Sign(difference));
                case StorageType.String: return test(string.CompareOrdinal(parameter.AsString() ?? "", value?.ToString()));
                default: return false;
            }
        }
    }

    public static partial class ParameterFilterRuleFactory
    {
        private static FilterRule Rule(ElementId parameter, object value, double epsilon, Func<int, bool> test) =>
            new FilterValueRule(new ParameterValueProvider(parameter), value, epsilon, test);

        public static FilterRule CreateEqualsRule(ElementId parameter, ElementId value) => Rule(parameter, value, 0, c => c == 0);
        public static FilterRule CreateEqualsRule(ElementId parameter, int value) => Rule(parameter, value, 0, c => c == 0);
        public static FilterRule CreateEqualsRule(ElementId parameter, double value, double epsilon) => Rule(parameter, value, epsilon, c => c == 0);
        public static FilterRule CreateEqualsRule(ElementId parameter, string value, bool caseSensitive) =>
            new FilterStringRule(new ParameterValueProvider(parameter), new FilterStringEquals(), value, caseSensitive);
        public static FilterRule CreateNotEqualsRule(ElementId parameter, ElementId value) => Rule(parameter, value, 0, c => c != 0);
        public static FilterRule CreateNotEqualsRule(ElementId parameter, int value) => Rule(parameter, value, 0, c => c != 0);
    }
}
