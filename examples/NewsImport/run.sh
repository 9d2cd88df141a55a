#!/usr/bin/env bash
# Builds the news import example with mcs against the site's NewsToData, NewsInfo and DBClass,
# (and MenuClass, which DBClass calls), and runs it under Mono with app.config (the site's
# connection string). Needs start.sh running.
set -e
cd "$(dirname "$0")"
out=${TMPDIR:-/tmp}/NewsImport
mkdir -p "$out"
site=../../site
mcs -nologo -out:"$out/NewsImport.exe" -r:System.Configuration -r:System.Data -r:System.Web \
    -r:$site/bin/Wuqi.Webdiyer.AspNetPager.dll Program.cs \
    $site/App_Code/NewsToData.cs $site/App_Code/NewsInfo.cs $site/App_Code/DBClass.cs $site/App_Code/MenuClass.cs
cp $site/bin/Wuqi.Webdiyer.AspNetPager.dll "$out/"
cp app.config "$out/NewsImport.exe.config"
mono "$out/NewsImport.exe"
