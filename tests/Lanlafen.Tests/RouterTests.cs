/*
 * Tests the URL router. Formats use {Property} placeholders, optional groups in parentheses,
 * repeated groups with +, a query part, and child routes whose {Parent}// prefix names the
 * property that links to the parent route's object. Resolve builds and links the target objects,
 * and GetUrl goes the other way. Building a Router checks the formats and throws
 * InvalidOperationException for unknown properties, a parent that can't be set, or a repeated
 * group with more than one parameter.
 */
using System;
using Lanlafen.Web.Routing;
using Xunit;

namespace Lanlafen.Tests
{
  public class RouterTests
  {
    public enum Sort
    {
      Name,
      Price
    }

    public class Catalog
    {
      public string Section { get; set; }
      public Product Child { get; set; }
    }

    public class Product
    {
      public int Id { get; set; }
      public int? Page { get; set; }
      public Sort Sort { get; set; }
      public Catalog Parent { get; set; }
    }

    public class Tagged
    {
      public string[] Tags { get; set; }
    }

    public class Basket
    {
      /// <summary>
      /// Fruits has no setter, so the repeated values must be added to the existing list.
      /// </summary>
      private readonly System.Collections.Generic.List<string> fruits = new System.Collections.Generic.List<string>();
      public System.Collections.Generic.List<string> Fruits { get { return fruits; } }
    }

    public class Listing
    {
      public int Page { get; set; }
      public string Name { get; set; }
    }

    private static Router CreateRouter()
    {
      var configuration = new RouterConfiguration();
      // "//" ends the catalog's own segments, and {Child} receives the object the child route
      // builds.
      var catalog = new Route<Catalog>("catalog/{Section}//{Child}");
      // {Parent}// receives the catalog object. The query keys page and sort fill Page and Sort.
      catalog.ChildRoutes.Add(new Route<Product>("{Parent}//product/{Id}?page={Page}&sort={Sort}"));
      configuration.Routes.Add(catalog);
      configuration.Routes.Add(new Route("tags(/{Tags})+", typeof (Tagged)));
      return new Router(configuration);
    }

    [Fact]
    public void NestedUrlResolvesIntoLinkedTargets()
    {
      ResolvedRoute route;
      // Matching ignores the case of "Catalog" and the slash before the query. Path holds one
      // entry per route level, parent first, and the two targets are linked both ways.
      Assert.True(CreateRouter().Resolve("/Catalog/books//product/42/?page=3&sort=Price", out route));
      Assert.Equal(2, route.Path.Length);
      var catalog = Assert.IsType<Catalog>(route.Path[0].Target);
      var product = Assert.IsType<Product>(route.Path[1].Target);
      Assert.Equal("books", catalog.Section);
      Assert.Equal(42, product.Id);
      Assert.Equal(3, product.Page);
      Assert.Equal(Sort.Price, product.Sort);
      Assert.Same(product, catalog.Child);
      Assert.Same(catalog, product.Parent);

      // The unknown key debug is ignored and the missing sort is allowed.
      Assert.True(CreateRouter().Resolve("catalog/books//product/42?debug&page=3", out route));
      Assert.Equal(3, ((Product) route.Path[1].Target).Page);

      // Without the out parameter Resolve returns the top-level target. Child stays null when the
      // URL has no child part.
      var onlyCatalog = Assert.IsType<Catalog>(CreateRouter().Resolve("catalog/music"));
      Assert.Equal("music", onlyCatalog.Section);
      Assert.Null(onlyCatalog.Child);
    }

    [Fact]
    public void MissingOptionalGroupLeavesTheDefault()
    {
      var configuration = new RouterConfiguration();
      // Each optional group matches on its own, and an absent group leaves the property's default
      // (0, null).
      configuration.Routes.Add(new Route<Listing>("list(/page/{Page})(/name/{Name})"));
      var router = new Router(configuration);
      var listing = Assert.IsType<Listing>(router.Resolve("list"));
      Assert.Equal(0, listing.Page);
      Assert.Null(listing.Name);
      Assert.Equal(3, Assert.IsType<Listing>(router.Resolve("list/page/3")).Page);
    }

    [Fact]
    public void FormatEndingInSlashMatchesWithAndWithoutIt()
    {
      var configuration = new RouterConfiguration();
      configuration.Routes.Add(new Route<Listing>("products/"));
      // Built on a task with a time limit, so a build that never ends fails the test instead of
      // blocking it.
      var building = System.Threading.Tasks.Task.Run(() => new Router(configuration));
      Assert.True(building.Wait(10000), "The router never finished building.");
      Assert.IsType<Listing>(building.Result.Resolve("products"));
      Assert.IsType<Listing>(building.Result.Resolve("products/"));
    }

    [Fact]
    public void ArrayParameterTakesEveryRepetition()
    {
      var router = CreateRouter();
      var tagged = Assert.IsType<Tagged>(router.Resolve("tags/red/green/blue"));
      Assert.Equal(new[] {"red", "green", "blue"}, tagged.Tags);
      // GetUrl writes each array element as its own repetition of the group.
      Assert.Equal("tags/x/y", router.GetUrl(new Tagged {Tags = new[] {"x", "y"}}));
      var configuration = new RouterConfiguration();
      configuration.Routes.Add(new Route<Basket>("basket(/{Fruits})+"));
      var basket = Assert.IsType<Basket>(new Router(configuration).Resolve("basket/apple/pear"));
      Assert.Equal(new[] {"apple", "pear"}, basket.Fruits);
    }

    [Fact]
    public void UrlOfChildTargetHasParentSegmentsThenQuery()
    {
      var product = new Product {Id = 7, Page = 2, Sort = Sort.Price, Parent = new Catalog {Section = "toys"}};
      // The parent's segments come first with "//" written as "/", then the query. A null Page is
      // left out, while Sort is written even at its default Name.
      Assert.Equal("catalog/toys/product/7?page=2&sort=Price", CreateRouter().GetUrl(product));
      Assert.Equal("catalog/toys/product/8?sort=Name",
        CreateRouter().GetUrl(new Product {Id = 8, Parent = new Catalog {Section = "toys"}}));
    }

    [Fact]
    public void UrlThatMatchesNoRouteGivesNothing()
    {
      ResolvedRoute route;
      var router = CreateRouter();
      Assert.False(router.Resolve("shop/books", out route));
      Assert.Null(route);
      // "tags" alone matches nothing because the + group needs at least one repetition. A null URL
      // gives false or null rather than throwing.
      Assert.Null(router.Resolve("tags"));
      Assert.False(router.Resolve(null, out route));
      Assert.Null(router.Resolve(null));
    }

    [Fact]
    public void FormatNamingMissingPropertyIsRefusedAtBuild()
    {
      var configuration = new RouterConfiguration();
      configuration.Routes.Add(new Route<Catalog>("catalog/{Shelf}"));
      var error = Assert.Throws<InvalidOperationException>(() => new Router(configuration));
      Assert.Contains("Shelf", error.Message);
      configuration = new RouterConfiguration();
      configuration.Routes.Add(new Route<Tagged>("{Owner}//tagged"));
      error = Assert.Throws<InvalidOperationException>(() => new Router(configuration));
      // Tagged has no Owner property, so the {Parent}// prefix has nothing to set.
      Assert.Equal("Can not create parent setter for 'Owner' parameter.", error.Message);
      configuration = new RouterConfiguration();
      configuration.Routes.Add(new Route<Tagged>("tags(/{Tags}/{Tags})+"));
      error = Assert.Throws<InvalidOperationException>(() => new Router(configuration));
      Assert.Contains("should not contain more than one parameter", error.Message);
    }
  }
}
