<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<%@ Import Namespace="RA.Common" %>
<%@ Import Namespace="RA.Common.DataShapes" %>
<%
    DataPage<BlogPostSearchResult> posts = (DataPage<BlogPostSearchResult>)ViewData["Posts"];
    DateTime startDate = (DateTime)ViewData["ThisStartDate"];
    string sortBy = (string)ViewData["SortBy"];
    int pageIndex = (int)ViewData["PageIndex"];
    int pageSize = (int)ViewData["PageSize"];
    Func<DateTime, string, int, string> link = (date, sort, index) =>
        Url.Content(string.Format("~/Home/Index/{0:yyyy-MM-dd}/{1}/{2}/{3}", date, sort, index, pageSize));
%>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Strict//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <title>Posts of the week of <%= startDate.ToString("MMMM d, yyyy") %></title>
</head>
<body>
    <h1>Posts of the week of <%= startDate.ToString("MMMM d, yyyy") %></h1>
    <p>
        <a href="<%= link(startDate.AddDays(-7), sortBy, 0) %>">&laquo; Previous week</a> |
        <a href="<%= link(startDate.AddDays(7), sortBy, 0) %>">Next week &raquo;</a> |
        <%= Html.ActionLink("About", "About", "Home") %>
    </p>
    <p>
        Sort by:
        <a href="<%= link(startDate, "DATE", 0) %>">date</a> |
        <a href="<%= link(startDate, "BLOGNAME", 0) %>">blog</a> |
        <a href="<%= link(startDate, "VOTE", 0) %>">votes</a>
    </p>
    <ol start="<%= pageIndex * pageSize + 1 %>">
    <% foreach (BlogPostSearchResult post in posts.Data) { %>
        <li>
            <a href="<%= Html.Encode(post.PostUrl) %>"><%= Html.Encode(post.PostTitle) %></a>
            on <a href="<%= Html.Encode(post.BlogUrl) %>"><%= Html.Encode(post.BlogName) %></a>,
            <%= post.PostedUtc.ToString("yyyy-MM-dd HH:mm") %>, score <%= post.Score %>
            <% foreach (Category category in post.Categories) { %>[<%= Html.Encode(category.CategoryName) %>] <% } %>
        </li>
    <% } %>
    </ol>
    <p>
        Pages:
        <% for (int index = 0; index * pageSize < posts.RecordCount; index++) { %>
            <% if (index == pageIndex) { %><b><%= index + 1 %></b><% } else { %><a href="<%= link(startDate, sortBy, index) %>"><%= index + 1 %></a><% } %>&nbsp;
        <% } %>
    </p>
    <h2>Top categories</h2>
    <ul>
    <% foreach (CategoryWithPostCount category in (List<CategoryWithPostCount>)ViewData["Categories"]) { %>
        <li><%= Html.Encode(category.CategoryName) %> (<%= category.PostCount %>)</li>
    <% } %>
    </ul>
</body>
</html>
