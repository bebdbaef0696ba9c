// Job 7 in the browser: on the admin page, a toggle loads a branch and folds it again, a title lights up
// on hover, and the edit page's reflushmenu() reloads the tree frame.
const assert = require('assert');
const fs = require('fs');
const { chromium } = require('playwright-core');

(async () => {
	const browser = await chromium.launch({ executablePath: '/usr/bin/chromium', args: ['--no-sandbox', '--disable-gpu',
		'--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
	try {
		fs.rmSync(__dirname + '/../../src/AjaxTreeView/xml', { recursive: true, force: true });
		const page = await browser.newPage();
		await page.goto('http://localhost/LTTreeView/index.htm');
		const menu = page.frame({ name: 'menu' });
		await menu.waitForSelector('#l_1', { state: 'attached' });
		const toggle = menu.locator("img[onclick=\"changeimage(this,'1')\"]");
		await toggle.click();
		await menu.locator('#l_1').getByText('笔记本').waitFor();
		assert.match(await toggle.getAttribute('src'), /NodeImg2\.gif$/);
		await menu.locator('#l_1 img[onclick*="1-1"]').first().click();
		await menu.locator('#l_1-1').getByText('游戏本').waitFor();
		await toggle.click();
		assert.strictEqual(await menu.locator('#l_1').innerHTML(), '');
		assert.match(await toggle.getAttribute('src'), /NodeImg1\.gif$/);
		const title = menu.getByText('电脑');
		await title.hover();
		assert.strictEqual(await title.getAttribute('class'), 'nodeover');
		await page.mouse.move(600, 400);
		assert.strictEqual(await title.getAttribute('class'), '');
		await toggle.click();
		await menu.locator('#l_1').getByText('笔记本').waitFor();
		await Promise.all([menu.waitForNavigation(), page.frame({ name: 'main' }).evaluate(() => reflushmenu())]);
		assert.strictEqual((await page.frame({ name: 'menu' }).locator('#l_1').innerHTML()).trim(), '');
		console.log('browser: tree expands, folds, highlights and reloads');
	} finally {
		await browser.close();
	}
})().catch(e => { console.error(e); process.exit(1); });
